/*
 * Turns a City enum value into a fixed notice string. The string has a bracketed number in front,
 * then the sentence "Your boat is waiting for you in" and a place name. Callers use it as an
 * extension method, city.BoatWaitingMessage(). A single switch picks a literal for each listed
 * city and returns it unchanged. The method keeps no state and needs no order of calls. Any value
 * without its own case ends in an exception instead of a message.
 */
namespace Match
{
    public static partial class CityExtensions
    {
        /// <summary>
        /// Because City is an enum, the receiver is a value and can never be null, so no null check
        /// is needed before the switch. The result comes only from the literal chosen by the case
        /// label. Nothing is built from the enum member's name, and nothing depends on culture or
        /// other input. Calling it twice with the same city gives equal strings.
        /// </summary>
        public static string BoatWaitingMessage(this City city)
        {
            // Every case ends in a return, so no break statements are needed and no case falls
            // through to the next. The C# compiler rejects two labels with the same enum constant,
            // so each City value reaches at most one branch. The order of the cases therefore
            // never changes the result and only affects how easy the list is to read.
            switch (city) {
                // The bracketed number is part of the returned text. This method neither strips
                // nor parses it, so callers get, for example, "[4230]Your boat is waiting for you
                // in Sydney!" exactly as written, prefix included.
                case City.Sydney:
                    return "[4230]Your boat is waiting for you in Sydney!";
                // Punctuation is part of each literal and is not added by the code. Tokyo's text
                // ends without "!", as do the cases from here through St. Petersburg, while Sydney
                // and the cases from Mexico City on end with one. Editing one literal's ending
                // changes only that city's output.
                case City.Tokyo:
                    return "[907]Your boat is waiting for you in Tokyo";
                case City.SanFrancisco:
                    return "[908]Your boat is waiting for you in San Francisco";
                case City.NewYork:
                    return "[919]Your boat is waiting for you in New York";
                case City.Paris:
                    return "[1131]Your boat is waiting for you in Paris";
                case City.London:
                    return "[1309]Your boat is waiting for you in London";
                case City.Rome:
                    return "[1499]Your boat is waiting for you in Rome";
                case City.Berlin:
                    return "[1842]Your boat is waiting for you in Berlin";
                // The place name is typed by hand in each literal rather than derived from the
                // enum member. The two can differ: this case keeps "NewOrleans" without a space,
                // while Los Angeles and Rio De Janeiro are spaced. Renaming an enum member does
                // not change its message, and a new member needs its own text here.
                case City.NewOrleans:
                    return "[2051]Your boat is waiting for you in NewOrleans";
                case City.Barcelona:
                    return "[2225]Your boat is waiting for you in Barcelona";
                // The bracketed numbers do not rise with the order of the cases. Shanghai's 1669
                // follows Barcelona's 2225, and Sydney's 4230 comes first. So a value for a new
                // case cannot be worked out from the neighbouring lines.
                case City.Shanghai:
                    return "[1669]Your boat is waiting for you in Shanghai";
                case City.LosAngeles:
                    return "[2443]Your boat is waiting for you in Los Angeles";
                case City.Seoul:
                    return "[2778]Your boat is waiting for you in Seoul";
                case City.Havana:
                    return "[2814]Your boat is waiting for you in Havana";
                case City.RioDeJaneiro:
                    return "[2996]Your boat is waiting for you in Rio De Janeiro";
                // The enum member is SaintPetersburg, but the returned text says "St. Petersburg",
                // with a period. Matching on the output string therefore needs that exact
                // spelling, not the member name.
                case City.SaintPetersburg:
                    return "[3341]Your boat is waiting for you in St. Petersburg";
                case City.MexicoCity:
                    return "[3500]Your boat is waiting for you in Mexico City!";
                case City.CapeTown:
                    return "[3535]Your boat is waiting for you in Cape Town!";
                case City.Budapest:
                    return "[3880]Your boat is waiting for you in Budapest!";
                case City.Tahiti:
                    return "[4088]Your boat is waiting for you in Tahiti!";
                case City.Cairo:
                    return "[4271]Your boat is waiting for you in Cairo!";
                case City.Dubai:
                    return "[4536]Your boat is waiting for you in Dubai!";
                // Some neighbouring cases carry consecutive numbers, here 4536 for Dubai and 4537
                // for Marrakech. Each still returns its own full literal.
                case City.Marrakech:
                    return "[4537]Your boat is waiting for you in Marrakech!";
                case City.Bangkok:
                    return "[4878]Your boat is waiting for you in Bangkok!";
                case City.Istanbul:
                    return "[5057]Your boat is waiting for you in Istanbul!";
                case City.Athens:
                    return "[5235]Your boat is waiting for you in Athens!";
                case City.Amsterdam:
                    return "[5414]Your boat is waiting for you in Amsterdam!";
                case City.Hawaii:
                    return "[5604]Your boat is waiting for you in Hawaii!";
                case City.HongKong:
                    return "[5787]Your boat is waiting for you in Hong Kong!";
                case City.Singapore:
                    return "[5959]Your boat is waiting for you in Singapore!";
                case City.NewDelhi:
                    return "[6147]Your boat is waiting for you in New Delhi!";
                case City.Prague:
                    return "[6328]Your boat is waiting for you in Prague!";
                case City.Venice:
                    return "[6520]Your boat is waiting for you in Venice!";
                case City.Moscow:
                    return "[6709]Your boat is waiting for you in Moscow!";
                case City.Monaco:
                    return "[6872]Your boat is waiting for you in Monaco!";
                case City.Queenstown:
                    return "[7077]Your boat is waiting for you in Queenstown!";
                // The order between numbers and cases breaks again here. Edinburgh's 7739 is
                // listed before Montreal's 7438 and Manila's 7256, and Maldives' 8790 comes before
                // Vienna's 7922.
                case City.Edinburgh:
                    return "[7739]Your boat is waiting for you in Edinburgh!";
                case City.Montreal:
                    return "[7438]Your boat is waiting for you in Montreal!";
                case City.Manila:
                    return "[7256]Your boat is waiting for you in Manila!";
                case City.Maldives:
                    return "[8790]Your boat is waiting for you in Maldives!";
                case City.Vienna:
                    return "[7922]Your boat is waiting for you in Vienna!";
                case City.Kathmandu:
                    return "[8456]Your boat is waiting for you in Kathmandu!";
                case City.Munich:
                    return "[8638]Your boat is waiting for you in Munich!";
                case City.KualaLumpur:
                    return "[8817]Your boat is waiting for you in Kuala Lumpur!";
                case City.SiemReap:
                    return "[9021]Your boat is waiting for you in Siem Reap!";
                case City.Hanoi:
                    return "[9022]Your boat is waiting for you in Hanoi!";
                case City.Lisbon:
                    return "[9362]Your boat is waiting for you in Lisbon!";
                case City.Stockholm:
                    return "[9615]Your boat is waiting for you in Stockholm!";
                case City.Dublin:
                    return "[9811]Your boat is waiting for you in Dublin!";
                case City.Casablanca:
                    return "[10046]Your boat is waiting for you in Casablanca!";
                case City.Amman:
                    return "[10230]Your boat is waiting for you in Amman!";
                // The long member name EasterBunnyIsland comes out as three spaced words, "Easter
                // Bunny Island". This shows again that the text is written out per case and not
                // generated.
                case City.EasterBunnyIsland:
                    return "[10393]Your boat is waiting for you in Easter Bunny Island!";
                case City.Bogota:
                    return "[10473]Your boat is waiting for you in Bogota!";
                case City.Cannes:
                    return "[11231]Your boat is waiting for you in Cannes!";
                case City.Vancouver:
                    return "[11232]Your boat is waiting for you in Vancouver!";
                case City.Boston:
                    return "[11259]Your boat is waiting for you in Boston!";
                case City.Lima:
                    return "[11496]Your boat is waiting for you in Lima!";
                case City.Vladivostok:
                    return "[11685]Your boat is waiting for you in Vladivostok!";
                case City.SantaFe:
                    return "[12044]Your boat is waiting for you in Santa Fe!";
                case City.AbuDhabi:
                    return "[12222]Your boat is waiting for you in Abu Dhabi!";
                case City.Copenhagen:
                    return "[12410]Your boat is waiting for you in Copenhagen!";
                case City.Melbourne:
                    return "[12689]Your boat is waiting for you in Melbourne!";
                case City.Toronto:
                    return "[12850]Your boat is waiting for you in Toronto!";
                case City.Miami:
                    return "[13007]Your boat is waiting for you in Miami!";
                case City.Beijing:
                    return "[13202]Your boat is waiting for you in Beijing!";
                case City.Milan:
                    return "[13394]Your boat is waiting for you in Milan!";
                case City.BuenosAires:
                    return "[13590]Your boat is waiting for you in Buenos Aires!";
                // Kyoto, Osaka, Sapporo and Hiroshima each have their own case, spread through the
                // list. Looking one up means finding its label, not relying on any grouping by
                // region.
                case City.Kyoto:
                    return "[13733]Your boat is waiting for you in Kyoto!";
                case City.Johannesburg:
                    return "[13932]Your boat is waiting for you in Johannesburg!";
                case City.Macau:
                    return "[14076]Your boat is waiting for you in Macau!";
                case City.Dubrovnik:
                    return "[14279]Your boat is waiting for you in Dubrovnik!";
                case City.Nashville:
                    return "[14459]Your boat is waiting for you in Nashville!";
                case City.Florence:
                    return "[14612]Your boat is waiting for you in Florence!";
                case City.Seattle:
                    return "[14778]Your boat is waiting for you in Seattle!";
                // Names are written in plain ASCII letters, without accents: "Sao Paulo" here, and
                // later "Belem" and "Asuncion". A caller that compares strings must use these
                // spellings.
                case City.SaoPaulo:
                    return "[14897]Your boat is waiting for you in Sao Paulo!";
                case City.Reykjavik:
                    return "[15054]Your boat is waiting for you in Reykjavik!";
                case City.Ulaanbaatar:
                    return "[15252]Your boat is waiting for you in Ulaanbaatar!";
                case City.Chicago:
                    return "[15401]Your boat is waiting for you in Chicago!";
                case City.Minsk:
                    return "[15621]Your boat is waiting for you in Minsk!";
                case City.Mumbai:
                    return "[15744]Your boat is waiting for you in Mumbai!";
                case City.Luxembourg:
                    return "[15899]Your boat is waiting for you in Luxembourg!";
                case City.PhnomPenh:
                    return "[16062]Your boat is waiting for you in Phnom Penh!";
                case City.Chengdu:
                    return "[16200]Your boat is waiting for you in Chengdu!";
                case City.Austin:
                    return "[16355]Your boat is waiting for you in Austin!";
                case City.Novosibirsk:
                    return "[16507]Your boat is waiting for you in Novosibirsk!";
                case City.Merida:
                    return "[16744]Your boat is waiting for you in Merida!";
                case City.Brisbane:
                    return "[16888]Your boat is waiting for you in Brisbane!";
                case City.Philadelphia:
                    return "[17013]Your boat is waiting for you in Philadelphia!";
                case City.Tashkent:
                    return "[17225]Your boat is waiting for you in Tashkent!";
                case City.Nairobi:
                    return "[17351]Your boat is waiting for you in Nairobi!";
                case City.Hyderabad:
                    return "[17496]Your boat is waiting for you in Hyderabad!";
                case City.PanamaCity:
                    return "[17660]Your boat is waiting for you in Panama City!";
                case City.Quebec:
                    return "[17817]Your boat is waiting for you in Quebec!";
                case City.Wellington:
                    return "[17970]Your boat is waiting for you in Wellington!";
                case City.Quito:
                    return "[18144]Your boat is waiting for you in Quito!";
                case City.York:
                    return "[18260]Your boat is waiting for you in York!";
                case City.Anchorage:
                    return "[18437]Your boat is waiting for you in Anchorage!";
                case City.Tallinn:
                    return "[18438]Your boat is waiting for you in Tallinn!";
                case City.Alexandria:
                    return "[18750]Your boat is waiting for you in Alexandria!";
                case City.Madrid:
                    return "[18923]Your boat is waiting for you in Madrid!";
                case City.KeyWest:
                    return "[19112]Your boat is waiting for you in Key West!";
                case City.Kyiv:
                    return "[19232]Your boat is waiting for you in Kyiv!";
                case City.Antananarivo:
                    return "[19429]Your boat is waiting for you in Antananarivo!";
                // StLouis is rendered as "St Louis" with no period. Compare this with the "St.
                // Petersburg" case above, where a period is used. Each form is returned as
                // written.
                case City.StLouis:
                    return "[19578]Your boat is waiting for you in St Louis!";
                case City.Valletta:
                    return "[19776]Your boat is waiting for you in Valletta!";
                case City.Jakarta:
                    return "[19918]Your boat is waiting for you in Jakarta!";
                case City.Santiago:
                    return "[20044]Your boat is waiting for you in Santiago!";
                case City.Atlanta:
                    return "[20203]Your boat is waiting for you in Atlanta!";
                case City.Oslo:
                    return "[20353]Your boat is waiting for you in Oslo!";
                case City.Kazan:
                    return "[20509]Your boat is waiting for you in Kazan!";
                case City.Salvador:
                    return "[20655]Your boat is waiting for you in Salvador!";
                case City.Cardiff:
                    return "[20878]Your boat is waiting for you in Cardiff!";
                case City.NizhnyNovgorod:
                    return "[21036]Your boat is waiting for you in Nizhny Novgorod!";
                case City.Minneapolis:
                    return "[21246]Your boat is waiting for you in Minneapolis!";
                case City.PortLouis:
                    return "[21359]Your boat is waiting for you in Port Louis!";
                case City.ChiangMai:
                    return "[21479]Your boat is waiting for you in Chiang Mai!";
                case City.Edmonton:
                    return "[21627]Your boat is waiting for you in Edmonton!";
                case City.Denver:
                    return "[21743]Your boat is waiting for you in Denver!";
                case City.Pretoria:
                    return "[21923]Your boat is waiting for you in Pretoria!";
                case City.Vilnius:
                    return "[22044]Your boat is waiting for you in Vilnius!";
                case City.Brasilia:
                    return "[22162]Your boat is waiting for you in Brasilia!";
                case City.DarEsSalaam:
                    return "[22289]Your boat is waiting for you in Dar Es Salaam!";
                case City.Bucharest:
                    return "[22405]Your boat is waiting for you in Bucharest!";
                case City.Durban:
                    return "[22582]Your boat is waiting for you in Durban!";
                case City.LaPaz:
                    return "[22737]Your boat is waiting for you in La Paz!";
                case City.Dallas:
                    return "[22968]Your boat is waiting for you in Dallas!";
                case City.Kampala:
                    return "[23131]Your boat is waiting for you in Kampala!";
                case City.Perth:
                    return "[23265]Your boat is waiting for you in Perth!";
                case City.Warsaw:
                    return "[23434]Your boat is waiting for you in Warsaw!";
                case City.Houston:
                    return "[23586]Your boat is waiting for you in Houston!";
                case City.Montevideo:
                    return "[23708]Your boat is waiting for you in Montevideo!";
                case City.Calgary:
                    return "[23821]Your boat is waiting for you in Calgary!";
                case City.Zurich:
                    return "[24060]Your boat is waiting for you in Zurich!";
                case City.Monterrey:
                    return "[24212]Your boat is waiting for you in Monterrey!";
                case City.Detroit:
                    return "[24365]Your boat is waiting for you in Detroit!";
                // The member name GqeberhaFormerPortElizabeth is spelled out word for word in the
                // text, so the whole phrase "Gqeberha Former Port Elizabeth" appears in the
                // message.
                case City.GqeberhaFormerPortElizabeth:
                    return "[24484]Your boat is waiting for you in Gqeberha Former Port Elizabeth!";
                case City.Bratislava:
                    return "[24709]Your boat is waiting for you in Bratislava!";
                case City.Cartagena:
                    return "[24878]Your boat is waiting for you in Cartagena!";
                case City.Osaka:
                    return "[25056]Your boat is waiting for you in Osaka!";
                case City.Albuquerque:
                    return "[25178]Your boat is waiting for you in Albuquerque!";
                case City.Brussels:
                    return "[25325]Your boat is waiting for you in Brussels!";
                case City.Cusco:
                    return "[25438]Your boat is waiting for you in Cusco!";
                // Ljubljana's 24863 is lower than the numbers of Cusco just before it and Portland
                // just after it. This confirms that the prefixes follow no order tied to the case
                // list.
                case City.Ljubljana:
                    return "[24863]Your boat is waiting for you in Ljubljana!";
                case City.Portland:
                    return "[25942]Your boat is waiting for you in Portland!";
                case City.Washington:
                    return "[26201]Your boat is waiting for you in Washington!";
                case City.Glasgow:
                    return "[26324]Your boat is waiting for you in Glasgow!";
                case City.Yerevan:
                    return "[26459]Your boat is waiting for you in Yerevan!";
                case City.Sapporo:
                    return "[26919]Your boat is waiting for you in Sapporo!";
                case City.Nantes:
                    return "[27201]Your boat is waiting for you in Nantes!";
                case City.Dakar:
                    return "[27409]Your boat is waiting for you in Dakar!";
                case City.SanJose:
                    return "[27647]Your boat is waiting for you in San Jose!";
                case City.Winnipeg:
                    return "[27979]Your boat is waiting for you in Winnipeg!";
                case City.PortOfSpain:
                    return "[28109]Your boat is waiting for you in Port Of Spain!";
                case City.Phoenix:
                    return "[28395]Your boat is waiting for you in Phoenix!";
                case City.Sacramento:
                    return "[28683]Your boat is waiting for you in Sacramento!";
                case City.Lagos:
                    return "[28938]Your boat is waiting for you in Lagos!";
                // Naples carries 27403, a value that falls between Nantes and Dakar even though
                // its case comes after Lagos' 28938. The returned string is still exactly the
                // literal below.
                case City.Naples:
                    return "[27403]Your boat is waiting for you in Naples!";
                case City.Marseille:
                    return "[29193]Your boat is waiting for you in Marseille!";
                case City.AddisAbaba:
                    return "[29408]Your boat is waiting for you in Addis Ababa!";
                case City.Memphis:
                    return "[29566]Your boat is waiting for you in Memphis!";
                case City.Carson:
                    return "[29868]Your boat is waiting for you in Carson!";
                case City.Taipei:
                    return "[30155]Your boat is waiting for you in Taipei!";
                case City.Manaus:
                    return "[30350]Your boat is waiting for you in Manaus!";
                case City.Nassau:
                    return "[30497]Your boat is waiting for you in Nassau!";
                case City.Frankfurt:
                    return "[30718]Your boat is waiting for you in Frankfurt!";
                case City.Islamabad:
                    return "[30960]Your boat is waiting for you in Islamabad!";
                case City.Hiroshima:
                    return "[31247]Your boat is waiting for you in Hiroshima!";
                case City.Bern:
                    return "[31384]Your boat is waiting for you in Bern!";
                case City.Hamilton:
                    return "[31531]Your boat is waiting for you in Hamilton!";
                case City.Zagreb:
                    return "[31696]Your boat is waiting for you in Zagreb!";
                case City.Belem:
                    return "[31876]Your boat is waiting for you in Belem!";
                case City.SantoDomingo:
                    return "[32066]Your boat is waiting for you in Santo Domingo!";
                case City.Bengaluru:
                    return "[32246]Your boat is waiting for you in Bengaluru!";
                case City.Helsinki:
                    return "[32500]Your boat is waiting for you in Helsinki!";
                case City.Ottawa:
                    return "[32626]Your boat is waiting for you in Ottawa!";
                case City.Geneva:
                    return "[32779]Your boat is waiting for you in Geneva!";
                // Asuncion is the last listed case. Any City value not matched by a label above
                // goes on to the default branch instead of returning text.
                case City.Asuncion:
                    return "[32923]Your boat is waiting for you in Asuncion!";
                // The default branch catches every value without its own case. That covers an enum
                // member declared but not listed here, and any integer cast to City that names no
                // member. Such calls compile, but they throw at runtime rather than returning null
                // or an empty string.
                default:
                    // The rejected city value is passed to the NotImplementedForCityException
                    // constructor, so the exception is tied to the value that reached this branch.
                    // Because of this throw, every value that does return yields one of the
                    // literals above, and the method never produces a missing message.
                    throw new NotImplementedForCityException(city);
            }
        }
    }
}
