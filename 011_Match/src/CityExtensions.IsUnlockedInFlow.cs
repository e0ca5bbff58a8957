
/*
 * Decides whether a city is open to the player by walking a fixed chain of cities. The first city
 * in the chain is open from the start. Each later city opens once the single city named in its
 * case reports itself completed for the same progress object. The whole unlock order is the set of
 * predecessors named by the cases of one switch. Any city without a case falls to a default: it
 * returns false when the city is outside the flow, and throws when the flow includes the city but
 * no case gives it a predecessor.
 */
namespace Match
{
    public static partial class CityExtensions
    {
        /// <summary>
        /// Returns whether the city can be played under progress. The method holds no state and
        /// makes no decision of its own beyond picking a predecessor. For every handled city except
        /// the head of the chain, the answer is exactly what IsCompletedInFlow returns for one
        /// named city with the same progress, so any change to what counts as completed there
        /// changes unlocking here too. For example, asking about Paris returns
        /// NewYork.IsCompletedInFlow(progress) and nothing else.
        /// </summary>
        public static bool IsUnlockedInFlow(this City city, GameProgress progress)
        {
            // The switch is keyed by the enum value, so each city's predecessor is fixed at
            // compile time. There is no loop or lookup table. Within this method a handled city
            // costs exactly one call to IsCompletedInFlow, and the default costs one call to
            // IsInFlow.
            switch (city)
            {
                // Sydney is the head of the chain and the only case that returns true without
                // consulting progress. It is therefore open even for a fresh profile with nothing
                // completed, and progress is never touched on this path.
                case City.Sydney:
                    {
                        return true;
                    }
                // Tokyo is the second link and stays locked until Sydney is completed. With a
                // fresh profile, Sydney gets true above while Tokyo gets false here.
                case City.Tokyo:
                    {
                        return City.Sydney.IsCompletedInFlow(progress);
                    }
                // Every case from here on has the same shape: the city opens when the city named
                // inside its case is completed. Reordering the chain means editing neighbouring
                // cases together. Otherwise two cases can end up naming the same predecessor, and
                // both cities then open at the same moment.
                case City.SanFrancisco:
                    {
                        return City.Tokyo.IsCompletedInFlow(progress);
                    }
                // Worked trace: a profile with Sydney, Tokyo and SanFrancisco completed gets true
                // for NewYork here. Paris still gets false, because its case asks about NewYork,
                // which is not yet completed.
                case City.NewYork:
                    {
                        return City.SanFrancisco.IsCompletedInFlow(progress);
                    }
                case City.Paris:
                    {
                        return City.NewYork.IsCompletedInFlow(progress);
                    }
                // Unlocking never skips ahead. Completing Paris opens London only, and Rome keeps
                // waiting on London even though every city before London is done.
                case City.London:
                    {
                        return City.Paris.IsCompletedInFlow(progress);
                    }
                case City.Rome:
                    {
                        return City.London.IsCompletedInFlow(progress);
                    }
                case City.Berlin:
                    {
                        return City.Rome.IsCompletedInFlow(progress);
                    }
                // The cases are written in unlock order. The case directly above each city is the
                // very city its own case asks about: NewOrleans sits below Berlin and asks about
                // Berlin. Keeping that layout lets a reader follow the chain top to bottom, and a
                // new link belongs between the two cases it joins.
                case City.NewOrleans:
                    {
                        return City.Berlin.IsCompletedInFlow(progress);
                    }
                case City.Barcelona:
                    {
                        return City.NewOrleans.IsCompletedInFlow(progress);
                    }
                case City.Shanghai:
                    {
                        return City.Barcelona.IsCompletedInFlow(progress);
                    }
                case City.LosAngeles:
                    {
                        return City.Shanghai.IsCompletedInFlow(progress);
                    }
                case City.Seoul:
                    {
                        return City.LosAngeles.IsCompletedInFlow(progress);
                    }
                // Worked trace: if Seoul is the furthest completed city, Havana gets true here,
                // while RioDeJaneiro gets false because it needs Havana completed first.
                case City.Havana:
                    {
                        return City.Seoul.IsCompletedInFlow(progress);
                    }
                case City.RioDeJaneiro:
                    {
                        return City.Havana.IsCompletedInFlow(progress);
                    }
                case City.SaintPetersburg:
                    {
                        return City.RioDeJaneiro.IsCompletedInFlow(progress);
                    }
                case City.MexicoCity:
                    {
                        return City.SaintPetersburg.IsCompletedInFlow(progress);
                    }
                case City.CapeTown:
                    {
                        return City.MexicoCity.IsCompletedInFlow(progress);
                    }
                case City.Budapest:
                    {
                        return City.CapeTown.IsCompletedInFlow(progress);
                    }
                case City.Tahiti:
                    {
                        return City.Budapest.IsCompletedInFlow(progress);
                    }
                // progress is only forwarded here. This method never reads or writes its contents,
                // so everything that depends on what the player has done happens inside
                // IsCompletedInFlow.
                case City.Cairo:
                    {
                        return City.Tahiti.IsCompletedInFlow(progress);
                    }
                case City.Dubai:
                    {
                        return City.Cairo.IsCompletedInFlow(progress);
                    }
                case City.Marrakech:
                    {
                        return City.Dubai.IsCompletedInFlow(progress);
                    }
                case City.Bangkok:
                    {
                        return City.Marrakech.IsCompletedInFlow(progress);
                    }
                case City.Istanbul:
                    {
                        return City.Bangkok.IsCompletedInFlow(progress);
                    }
                case City.Athens:
                    {
                        return City.Istanbul.IsCompletedInFlow(progress);
                    }
                case City.Amsterdam:
                    {
                        return City.Athens.IsCompletedInFlow(progress);
                    }
                // Only the one named predecessor matters. If Amsterdam reports completed, Hawaii
                // opens even if an earlier city such as Athens reports not completed. No case
                // re-checks the rest of the chain.
                case City.Hawaii:
                    {
                        return City.Amsterdam.IsCompletedInFlow(progress);
                    }
                case City.HongKong:
                    {
                        return City.Hawaii.IsCompletedInFlow(progress);
                    }
                case City.Singapore:
                    {
                        return City.HongKong.IsCompletedInFlow(progress);
                    }
                case City.NewDelhi:
                    {
                        return City.Singapore.IsCompletedInFlow(progress);
                    }
                case City.Prague:
                    {
                        return City.NewDelhi.IsCompletedInFlow(progress);
                    }
                case City.Venice:
                    {
                        return City.Prague.IsCompletedInFlow(progress);
                    }
                case City.Moscow:
                    {
                        return City.Venice.IsCompletedInFlow(progress);
                    }
                case City.Monaco:
                    {
                        return City.Moscow.IsCompletedInFlow(progress);
                    }
                // Case labels must be distinct enum values, so a city cannot appear in two cases
                // or gain a second predecessor this way. A city that needs two cities completed
                // would need both checks combined inside its single case.
                case City.Queenstown:
                    {
                        return City.Monaco.IsCompletedInFlow(progress);
                    }
                case City.Manila:
                    {
                        return City.Queenstown.IsCompletedInFlow(progress);
                    }
                case City.Montreal:
                    {
                        return City.Manila.IsCompletedInFlow(progress);
                    }
                case City.Edinburgh:
                    {
                        return City.Montreal.IsCompletedInFlow(progress);
                    }
                case City.Maldives:
                    {
                        return City.Edinburgh.IsCompletedInFlow(progress);
                    }
                case City.Vienna:
                    {
                        return City.Maldives.IsCompletedInFlow(progress);
                    }
                case City.Kathmandu:
                    {
                        return City.Vienna.IsCompletedInFlow(progress);
                    }
                case City.Munich:
                    {
                        return City.Kathmandu.IsCompletedInFlow(progress);
                    }
                case City.KualaLumpur:
                    {
                        return City.Munich.IsCompletedInFlow(progress);
                    }
                case City.SiemReap:
                    {
                        return City.KualaLumpur.IsCompletedInFlow(progress);
                    }
                case City.Hanoi:
                    {
                        return City.SiemReap.IsCompletedInFlow(progress);
                    }
                case City.Lisbon:
                    {
                        return City.Hanoi.IsCompletedInFlow(progress);
                    }
                // Worked trace: with Lisbon completed and Stockholm not, Stockholm gets true and
                // Dublin gets false. Completing Stockholm turns Dublin to true without any change
                // to Stockholm's own answer.
                case City.Stockholm:
                    {
                        return City.Lisbon.IsCompletedInFlow(progress);
                    }
                case City.Dublin:
                    {
                        return City.Stockholm.IsCompletedInFlow(progress);
                    }
                case City.Casablanca:
                    {
                        return City.Dublin.IsCompletedInFlow(progress);
                    }
                case City.Amman:
                    {
                        return City.Casablanca.IsCompletedInFlow(progress);
                    }
                case City.Bogota:
                    {
                        return City.Amman.IsCompletedInFlow(progress);
                    }
                case City.Cannes:
                    {
                        return City.Bogota.IsCompletedInFlow(progress);
                    }
                case City.Vancouver:
                    {
                        return City.Cannes.IsCompletedInFlow(progress);
                    }
                case City.Boston:
                    {
                        return City.Vancouver.IsCompletedInFlow(progress);
                    }
                case City.Lima:
                    {
                        return City.Boston.IsCompletedInFlow(progress);
                    }
                case City.Vladivostok:
                    {
                        return City.Lima.IsCompletedInFlow(progress);
                    }
                case City.SantaFe:
                    {
                        return City.Vladivostok.IsCompletedInFlow(progress);
                    }
                // The cost does not grow with depth in this method. Asking about AbuDhabi makes
                // one call, for SantaFe, no matter how many cities precede it in the chain.
                case City.AbuDhabi:
                    {
                        return City.SantaFe.IsCompletedInFlow(progress);
                    }
                case City.Copenhagen:
                    {
                        return City.AbuDhabi.IsCompletedInFlow(progress);
                    }
                case City.Melbourne:
                    {
                        return City.Copenhagen.IsCompletedInFlow(progress);
                    }
                case City.Toronto:
                    {
                        return City.Melbourne.IsCompletedInFlow(progress);
                    }
                case City.Miami:
                    {
                        return City.Toronto.IsCompletedInFlow(progress);
                    }
                case City.Beijing:
                    {
                        return City.Miami.IsCompletedInFlow(progress);
                    }
                // Worked trace: a profile that has completed Beijing but not Milan sees Milan open
                // and BuenosAires locked. BuenosAires asks only about Milan.
                case City.Milan:
                {
                    return City.Beijing.IsCompletedInFlow(progress);
                }
                case City.BuenosAires:
                    {
                        return City.Milan.IsCompletedInFlow(progress);
                    }
                case City.Kyoto:
                    {
                        return City.BuenosAires.IsCompletedInFlow(progress);
                    }
                case City.Johannesburg:
                    {
                        return City.Kyoto.IsCompletedInFlow(progress);
                    }
                case City.Macau:
                    {
                        return City.Johannesburg.IsCompletedInFlow(progress);
                    }
                case City.Dubrovnik:
                    {
                        return City.Macau.IsCompletedInFlow(progress);
                    }
                case City.Nashville:
                    {
                        return City.Dubrovnik.IsCompletedInFlow(progress);
                    }
                case City.Florence:
                    {
                        return City.Nashville.IsCompletedInFlow(progress);
                    }
                case City.Seattle:
                    {
                        return City.Florence.IsCompletedInFlow(progress);
                    }
                case City.SaoPaulo:
                    {
                        return City.Seattle.IsCompletedInFlow(progress);
                    }
                case City.Reykjavik:
                    {
                        return City.SaoPaulo.IsCompletedInFlow(progress);
                    }
                // Ulaanbaatar waits on Reykjavik alone. Whether SaoPaulo or any earlier city is
                // completed has no effect on this answer once Reykjavik reports completed.
                case City.Ulaanbaatar:
                    {
                        return City.Reykjavik.IsCompletedInFlow(progress);
                    }
                case City.Chicago:
                    {
                        return City.Ulaanbaatar.IsCompletedInFlow(progress);
                    }
                case City.Minsk:
                    {
                        return City.Chicago.IsCompletedInFlow(progress);
                    }
                case City.Mumbai:
                    {
                        return City.Minsk.IsCompletedInFlow(progress);
                    }
                case City.Luxembourg:
                    {
                        return City.Mumbai.IsCompletedInFlow(progress);
                    }
                case City.PhnomPenh:
                    {
                        return City.Luxembourg.IsCompletedInFlow(progress);
                    }
                case City.Chengdu:
                    {
                        return City.PhnomPenh.IsCompletedInFlow(progress);
                    }
                case City.Austin:
                    {
                        return City.Chengdu.IsCompletedInFlow(progress);
                    }
                case City.Novosibirsk:
                    {
                        return City.Austin.IsCompletedInFlow(progress);
                    }
                case City.Merida:
                    {
                        return City.Novosibirsk.IsCompletedInFlow(progress);
                    }
                case City.Brisbane:
                    {
                        return City.Merida.IsCompletedInFlow(progress);
                    }
                case City.Philadelphia:
                    {
                        return City.Brisbane.IsCompletedInFlow(progress);
                    }
                case City.Tashkent:
                    {
                        return City.Philadelphia.IsCompletedInFlow(progress);
                    }
                // Taking a city out of the chain means pointing the next case past it. If Tashkent
                // were removed, Nairobi would have to ask about Philadelphia. Deleting only
                // Tashkent's case would leave Nairobi still waiting on Tashkent's completion.
                case City.Nairobi:
                {
                    return City.Tashkent.IsCompletedInFlow(progress);
                }
                case City.Hyderabad:
                {
                    return City.Nairobi.IsCompletedInFlow(progress);
                }
                case City.PanamaCity:
                {
                    return City.Hyderabad.IsCompletedInFlow(progress);
                }
                case City.Quebec:
                {
                    return City.PanamaCity.IsCompletedInFlow(progress);
                }
                case City.Wellington:
                {
                    return City.Quebec.IsCompletedInFlow(progress);
                }
                case City.Quito:
                {
                    return City.Wellington.IsCompletedInFlow(progress);
                }
                case City.York:
                {
                    return City.Quito.IsCompletedInFlow(progress);
                }
                case City.Anchorage:
                {
                    return City.York.IsCompletedInFlow(progress);
                }
                case City.Tallinn:
                {
                    return City.Anchorage.IsCompletedInFlow(progress);
                }
                case City.Alexandria:
                {
                    return City.Tallinn.IsCompletedInFlow(progress);
                }
                case City.Madrid:
                {
                    return City.Alexandria.IsCompletedInFlow(progress);
                }
                // Worked trace: if Madrid is completed, KeyWest gets true. Kyiv gets false until
                // KeyWest is completed too.
                case City.KeyWest:
                {
                    return City.Madrid.IsCompletedInFlow(progress);
                }
                case City.Kyiv:
                {
                    return City.KeyWest.IsCompletedInFlow(progress);
                }
                case City.Antananarivo:
                {
                    return City.Kyiv.IsCompletedInFlow(progress);
                }
                case City.StLouis:
                {
                    return City.Antananarivo.IsCompletedInFlow(progress);
                }
                case City.Valletta:
                {
                    return City.StLouis.IsCompletedInFlow(progress);
                }
                case City.Jakarta:
                {
                    return City.Valletta.IsCompletedInFlow(progress);
                }
                case City.Santiago:
                {
                    return City.Jakarta.IsCompletedInFlow(progress);
                }
                case City.Atlanta:
                {
                    return City.Santiago.IsCompletedInFlow(progress);
                }
                case City.Oslo:
                {
                    return City.Atlanta.IsCompletedInFlow(progress);
                }
                case City.Kazan:
                {
                    return City.Oslo.IsCompletedInFlow(progress);
                }
                case City.Salvador:
                {
                    return City.Kazan.IsCompletedInFlow(progress);
                }
                case City.Cardiff:
                {
                    return City.Salvador.IsCompletedInFlow(progress);
                }
                // Each answer here is a plain boolean computed fresh from progress on every call.
                // Nothing is cached, so a city that was open for one progress object can be locked
                // for another.
                case City.NizhnyNovgorod:
                {
                    return City.Cardiff.IsCompletedInFlow(progress);
                }
                case City.Minneapolis:
                {
                    return City.NizhnyNovgorod.IsCompletedInFlow(progress);
                }
                case City.PortLouis:
                {
                    return City.Minneapolis.IsCompletedInFlow(progress);
                }
                case City.ChiangMai:
                {
                    return City.PortLouis.IsCompletedInFlow(progress);
                }
                case City.Edmonton:
                {
                    return City.ChiangMai.IsCompletedInFlow(progress);
                }
                case City.Denver:
                {
                    return City.Edmonton.IsCompletedInFlow(progress);
                }
                case City.Pretoria:
                {
                    return City.Denver.IsCompletedInFlow(progress);
                }
                case City.Vilnius:
                {
                    return City.Pretoria.IsCompletedInFlow(progress);
                }
                case City.Brasilia:
                {
                    return City.Vilnius.IsCompletedInFlow(progress);
                }
                case City.DarEsSalaam:
                {
                    return City.Brasilia.IsCompletedInFlow(progress);
                }
                case City.Bucharest:
                {
                    return City.DarEsSalaam.IsCompletedInFlow(progress);
                }
                // Durban waits on Bucharest, and Bucharest waits on DarEsSalaam. Completing
                // DarEsSalaam therefore opens Bucharest but leaves Durban locked.
                case City.Durban:
                {
                    return City.Bucharest.IsCompletedInFlow(progress);
                }
                case City.LaPaz:
                {
                    return City.Durban.IsCompletedInFlow(progress);
                }
                case City.Dallas:
                {
                    return City.LaPaz.IsCompletedInFlow(progress);
                }
                case City.Kampala:
                {
                    return City.Dallas.IsCompletedInFlow(progress);
                }
                case City.Perth:
                {
                    return City.Kampala.IsCompletedInFlow(progress);
                }
                case City.Warsaw:
                {
                    return City.Perth.IsCompletedInFlow(progress);
                }
                case City.Houston:
                {
                    return City.Warsaw.IsCompletedInFlow(progress);
                }
                case City.Montevideo:
                {
                    return City.Houston.IsCompletedInFlow(progress);
                }
                case City.Calgary:
                {
                    return City.Montevideo.IsCompletedInFlow(progress);
                }
                case City.Zurich:
                {
                    return City.Calgary.IsCompletedInFlow(progress);
                }
                case City.Monterrey:
                {
                    return City.Zurich.IsCompletedInFlow(progress);
                }
                case City.Detroit:
                {
                    return City.Monterrey.IsCompletedInFlow(progress);
                }
                // The enum member name is used as it stands. This case asks about Detroit, and the
                // next case, Bratislava, waits on this member in turn.
                case City.GqeberhaFormerPortElizabeth:
                {
                    return City.Detroit.IsCompletedInFlow(progress);
                }
                case City.Bratislava:
                {
                    return City.GqeberhaFormerPortElizabeth.IsCompletedInFlow(progress);
                }
                case City.Cartagena:
                {
                    return City.Bratislava.IsCompletedInFlow(progress);
                }
                case City.Osaka:
                {
                    return City.Cartagena.IsCompletedInFlow(progress);
                }
                case City.Albuquerque:
                {
                    return City.Osaka.IsCompletedInFlow(progress);
                }
                case City.Brussels:
                {
                    return City.Albuquerque.IsCompletedInFlow(progress);
                }
                case City.Cusco:
                {
                    return City.Brussels.IsCompletedInFlow(progress);
                }
                case City.Ljubljana:
                {
                    return City.Cusco.IsCompletedInFlow(progress);
                }
                case City.Portland:
                {
                    return City.Ljubljana.IsCompletedInFlow(progress);
                }
                case City.Washington:
                {
                    return City.Portland.IsCompletedInFlow(progress);
                }
                case City.Glasgow:
                {
                    return City.Washington.IsCompletedInFlow(progress);
                }
                case City.Yerevan:
                {
                    return City.Glasgow.IsCompletedInFlow(progress);
                }
                case City.Sapporo:
                {
                    return City.Yerevan.IsCompletedInFlow(progress);
                }
                // Worked trace: with Sapporo completed, Nantes gets true. Dakar stays false until
                // Nantes itself is completed.
                case City.Nantes:
                {
                    return City.Sapporo.IsCompletedInFlow(progress);
                }
                case City.Dakar:
                {
                    return City.Nantes.IsCompletedInFlow(progress);
                }
                case City.SanJose:
                {
                    return City.Dakar.IsCompletedInFlow(progress);
                }
                case City.Winnipeg:
                {
                    return City.SanJose.IsCompletedInFlow(progress);
                }
                case City.PortOfSpain:
                {
                    return City.Winnipeg.IsCompletedInFlow(progress);
                }
                case City.Phoenix:
                {
                    return City.PortOfSpain.IsCompletedInFlow(progress);
                }
                case City.Sacramento:
                {
                    return City.Phoenix.IsCompletedInFlow(progress);
                }
                case City.Lagos:
                {
                    return City.Sacramento.IsCompletedInFlow(progress);
                }
                case City.Naples:
                {
                    return City.Lagos.IsCompletedInFlow(progress);
                }
                case City.Marseille:
                {
                    return City.Naples.IsCompletedInFlow(progress);
                }
                case City.AddisAbaba:
                {
                    return City.Marseille.IsCompletedInFlow(progress);
                }
                case City.Memphis:
                {
                    return City.AddisAbaba.IsCompletedInFlow(progress);
                }
                case City.Carson:
                {
                    return City.Memphis.IsCompletedInFlow(progress);
                }
                case City.Taipei:
                {
                    return City.Carson.IsCompletedInFlow(progress);
                }
                case City.Manaus:
                {
                    return City.Taipei.IsCompletedInFlow(progress);
                }
                case City.Nassau:
                {
                    return City.Manaus.IsCompletedInFlow(progress);
                }
                // The chain stays strictly linear here as elsewhere: Frankfurt is the only city
                // that waits on Nassau, and Islamabad is the only city that waits on Frankfurt.
                case City.Frankfurt:
                {
                    return City.Nassau.IsCompletedInFlow(progress);
                }
                case City.Islamabad:
                {
                    return City.Frankfurt.IsCompletedInFlow(progress);
                }
                case City.Hiroshima:
                {
                    return City.Islamabad.IsCompletedInFlow(progress);
                }
                case City.Bern:
                {
                    return City.Hiroshima.IsCompletedInFlow(progress);
                }
                case City.Hamilton:
                {
                    return City.Bern.IsCompletedInFlow(progress);
                }
                case City.Zagreb:
                {
                    return City.Hamilton.IsCompletedInFlow(progress);
                }
                case City.Belem:
                {
                    return City.Zagreb.IsCompletedInFlow(progress);
                }
                case City.SantoDomingo:
                {
                    return City.Belem.IsCompletedInFlow(progress);
                }
                case City.Bengaluru:
                {
                    return City.SantoDomingo.IsCompletedInFlow(progress);
                }
                case City.Helsinki:
                {
                    return City.Bengaluru.IsCompletedInFlow(progress);
                }
                case City.Ottawa:
                {
                    return City.Helsinki.IsCompletedInFlow(progress);
                }
                case City.Geneva:
                {
                    return City.Ottawa.IsCompletedInFlow(progress);
                }
                // Asuncion is the last link and waits on Geneva. No case names Asuncion as a
                // predecessor, so completing it opens no further city through this method. A city
                // added after it needs a case that asks Asuncion.IsCompletedInFlow(progress).
                case City.Asuncion:
                {
                    return City.Geneva.IsCompletedInFlow(progress);
                }
                // Reached only for cities without a case above, so Sydney and every chained city
                // never get here.
                default:
                    {
                        // The IsInFlow check must come first, so that a city outside the flow
                        // simply reports locked. If this order were reversed, every such city
                        // would throw instead of returning false.
                        if (!city.IsInFlow())
                            return false;

                        // Getting here means IsInFlow accepted the city but no case gives it a
                        // predecessor, so the in-flow set and the chain disagree. The exception
                        // carries the city so the gap is visible. Including a new city in the flow
                        // therefore needs a matching case in this switch.
                        throw new NotImplementedForCityException(city);
                    }
            }
        }
    }
}
