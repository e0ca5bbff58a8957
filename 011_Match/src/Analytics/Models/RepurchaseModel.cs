/*
 * Produces a repurchase estimate for a player from a fixed decision tree. The GameProgress
 * overload first checks two static simulation fields, and if simulation is on it returns the
 * preset value without reading the progress object. Otherwise it reduces the progress to eight
 * features: gold, the summed count of every PowerUpType, lives, a 0/1 life-lifter flag, and four
 * values from Utility, one of which depends on the supplied time. It then hands these to the
 * eight-argument overload, which walks nested threshold comparisons, purchases_per_day first, and
 * returns the constant stored at the leaf it reaches. Every constant in the tree lies between 0
 * and 1 inclusive. The only shared state is the pair of simulation fields.
 */
namespace Match.Analytics.Models
{
    /// <summary>
    /// Stateless apart from the two public simulation fields, so the tree overload can be called
    /// directly with hand-built feature values, for example from tests.
    /// </summary>
    public static class RepurchaseModel
    {
        /// <summary>
        /// Static switch read at the start of every GameProgress-based call. While it is true,
        /// those calls return SimulatedEstimation and skip all feature extraction. The
        /// eight-argument overload ignores it. Because it is static, one caller's setting affects
        /// every later call anywhere until it is reset; the default is false.
        /// </summary>
        public static bool ShouldSimulateEstimation;

        /// <summary>
        /// Returned exactly as stored while ShouldSimulateEstimation is true, with no clamping, so
        /// it can lie outside the 0 to 1 range the tree produces. It defaults to 0.
        /// </summary>
        public static double SimulatedEstimation;
        
        /// <summary>
        /// Gathers the eight tree inputs from the player's progress and the given time, then
        /// delegates to the tree overload. The result depends only on these inputs and the
        /// simulation fields.
        /// </summary>
        public static double GetEstimation(GameProgress progress, System.DateTime now)
        {
            // Checked before anything touches progress, so with simulation on the progress
            // argument is never read and Utility is never called.
            if (ShouldSimulateEstimation)
            {
                return SimulatedEstimation;
            }

            var coins = progress.Gold;
            // Enumerates every value of PowerUpType and adds up PowerUps.GetCount for each. For
            // example, counts of 3, 0 and 5 give powerups = 8. Enumerable.Sum over ints uses
            // checked arithmetic, so a total above int.MaxValue throws OverflowException instead
            // of wrapping.
            var powerups = System.Linq.Enumerable.Sum(
                System.Linq.Enumerable.Select(
                    System.Linq.Enumerable.OfType<PowerUpType>((System.Collections.IEnumerable)System.Enum.GetValues(typeof(PowerUpType))), 
                    (PowerUpType t) => PowerUps.GetCount(t, progress)));
            var lives = progress.Lives;
            // Turns the purchase flag into 1 or 0. The tree then tests it against thresholds below
            // 1, such as 0.9446: a 0 passes those tests and a 1 fails them.
            var has_life_lifter = progress.IsLifeLifterPurchased() ? 1 : 0;
            // The only feature that depends on the now argument. It is passed to an int parameter,
            // so the tree sees whole values. A threshold such as 2.5 therefore separates 0 to 2
            // days from 3 days and up.
            var days_from_purchase = Utility.GetDaysFromPurchase(progress, now);
            // This value and the next two go to double parameters unchanged. The tree only
            // compares them with fixed thresholds, so how they are scaled decides which branches
            // they reach.
            var active_days_perc = Utility.GetActiveDaysPerc(progress);
            var purchases_per_day = Utility.GetPurchasesPerDay(progress);
            // The leading underscore keeps this local distinct from the progress parameter, which
            // holds the GameProgress object.
            var _progress = Utility.GetProgress(progress);

            // Overload resolution picks the eight-argument version. Five of its parameters are
            // ints and the other three are doubles, so two ints or two doubles passed in the wrong
            // order would still compile but would walk the wrong branches. The argument order must
            // match the parameter list exactly.
            return GetEstimation(
                coins, powerups, lives, has_life_lifter, days_from_purchase,
                active_days_perc, purchases_per_day, _progress);
        }
        
        /// <summary>
        /// A pure function: nested if statements ending in returned constants, with no loops and no
        /// side effects. Each int argument is widened to double for the comparisons, so a
        /// half-integer threshold like 531.5 acts as coins &lt;= 531, and a value like 528.24 acts
        /// as coins &lt;= 528. Any comparison with a NaN double is false, so a NaN feature always
        /// takes the else path at its test.
        /// </summary>
        public static double GetEstimation(int coins, int powerups, int lives, int has_life_lifter, int days_from_purchase,
            double active_days_perc, double purchases_per_day, double progress)
        {
            // Root split. Values up to about 0.258 enter this large block; larger values, and NaN,
            // skip to the coins test at the bottom half. For example, 0.3 jumps straight to the
            // 99.0167 coins check.
            if (purchases_per_day <= 0.2580043077468872)
            {
                // Second split on purchases_per_day. Values above 0.0727 but at most 0.258 fall
                // through to the block starting at the 529.013 coins test.
                if (purchases_per_day <= 0.07268334552645683)
                {
                    // Values in the range above 0.02857 and up to 0.0727 skip to the branch that
                    // begins with coins <= 529.0962.
                    if (purchases_per_day <= 0.02857206668704748)
                    {
                        // The lowest purchase-rate band, at most about 0.01316. The next test
                        // splits it by days_from_purchase, with 0 to 2 days handled first.
                        if (purchases_per_day <= 0.013158134184777737)
                        {
                            // Trace: purchases_per_day 0.01, days 1, coins 50, lives 3 passes this
                            // test and 47, 49, 51 and 53, returning 0.00176. Days of 3 or more
                            // continue at the 0.0073 purchase-rate split instead.
                            if (days_from_purchase <= 2.5)
                            {
                                // Coins up to 531 stay here. From 532 the coin bands are 532–671,
                                // 672–1099, 1100–1166 and above.
                                if (coins <= 531.5)
                                {
                                    // Coins 0 to 101. The lives test then separates 4 or fewer
                                    // from 5 or more.
                                    if (coins <= 101.5)
                                    {
                                        if (lives <= 4.5)
                                        {
                                            // Only coins 100 and 101 fail this test and return
                                            // 0.0238. Coins 99 or lower return 0.00176.
                                            if (coins <= 99.5)
                                            {
                                                return 0.0017574692442882249;
                                            }
                                            return 0.023809523809523808;
                                        }
                                        // Reached only with lives of 5 or more and coins at most
                                        // 101. The leaf is chosen by a narrow purchase-rate cut at
                                        // about 0.01135.
                                        if (purchases_per_day <= 0.011347723193466663)
                                        {
                                            return 0d;
                                        }
                                        return 0.23076923076923078;
                                    }
                                    // Coins 102 to 531. A purchase rate of at most about 0.00704
                                    // together with 0 days returns 0.0455, and with 1 or 2 days
                                    // returns 0.0099.
                                    if (purchases_per_day <= 0.007036065217107534)
                                    {
                                        if (days_from_purchase <= 0.5)
                                        {
                                            return 0.045454545454545456;
                                        }
                                        return 0.009927797833935019;
                                    }
                                    // Days of 0 or less here return 0.1236. Days 1 and 2 return
                                    // 0.0543.
                                    if (days_from_purchase <= 0.5)
                                    {
                                        return 0.12357414448669202;
                                    }
                                    return 0.054307116104868915;
                                }
                                // Coins 532 to 671. In this band the split is on purchase rate
                                // first, then on powerups.
                                if (coins <= 671.5)
                                {
                                    if (purchases_per_day <= 0.006525302771478891)
                                    {
                                        if (purchases_per_day <= 0.004678368801251054)
                                        {
                                            return 0.031446540880503145;
                                        }
                                        return 0.2;
                                    }
                                    // Powerups of 6 or fewer return 0.598; 7 or more return
                                    // 0.3165. For example, coins 600, rate 0.008 and powerups 4
                                    // give 0.598.
                                    if (powerups <= 6.5)
                                    {
                                        return 0.5981308411214953;
                                    }
                                    return 0.31650485436893205;
                                }
                                // Coins 672 to 1099 are split only by lives. Lives 0 or 1 return
                                // 0.0215, and 2 or more return 0.0892.
                                if (coins <= 1099.5)
                                {
                                    if (lives <= 1.5)
                                    {
                                        return 0.021487603305785124;
                                    }
                                    return 0.0891891891891892;
                                }
                                // Coins exactly 1100 to 1166 return 0.3697. Anything higher
                                // returns 0.1019.
                                if (coins <= 1166.5)
                                {
                                    return 0.3697478991596639;
                                }
                                return 0.10185185185185185;
                            }
                            // Days of 3 or more in the lowest rate band. The purchase rate is cut
                            // again at 0.0073, 0.0049, 0.0039 and 0.0028, giving the smallest
                            // constants in the tree.
                            if (purchases_per_day <= 0.007314843824133277)
                            {
                                if (purchases_per_day <= 0.0049089796375483274)
                                {
                                    if (purchases_per_day <= 0.003912618616595864)
                                    {
                                        // The lowest rates here, at most 0.00284, return 4.6e-05
                                        // regardless of coins or lives.
                                        if (purchases_per_day <= 0.0028412252431735396)
                                        {
                                            return 4.6085073044840775e-05;
                                        }
                                        return 0.0005762907217193804;
                                    }
                                    // Rates between about 0.0039 and 0.0049 depend only on whether
                                    // coins are 99 or fewer.
                                    if (coins <= 99.5)
                                    {
                                        return 4.9588416145988295e-05;
                                    }
                                    return 0.002047218094766386;
                                }
                                // This coin cut behaves as coins <= 528. Coins 529 to 679 reach
                                // the 0.0335 leaf.
                                if (coins <= 528.2427673339844)
                                {
                                    if (coins <= 99.5)
                                    {
                                        return 0.0004011130888214796;
                                    }
                                    return 0.005479556550040683;
                                }
                                if (coins <= 679.5)
                                {
                                    return 0.033459412278149546;
                                }
                                return 0.005445832123148417;
                            }
                            // Rates above 0.0073 in the lowest band with 3 or more days. Coins up
                            // to 529 go here; higher coins go to the 678.5 test.
                            if (coins <= 529.5)
                            {
                                if (coins <= 99.5)
                                {
                                    // Coins 0 to 99. Lives 0 to 2 return 0.0004; lives 3 or more
                                    // return 0.0016.
                                    if (lives <= 2.5)
                                    {
                                        return 0.0004023373886387585;
                                    }
                                    return 0.0016082018293295808;
                                }
                                // Acts as coins <= 249, so coins 100 to 249 return 0.0177 and 250
                                // to 529 return 0.0068.
                                if (coins <= 249.52127838134766)
                                {
                                    return 0.017665120359416746;
                                }
                                return 0.006828999103262744;
                            }
                            if (coins <= 678.5)
                            {
                                // Coins 530 to 678. Powerups 12 or fewer give 0.1509, and 13 or
                                // more give 0.0745.
                                if (powerups <= 12.879875183105469)
                                {
                                    return 0.15085158150851583;
                                }
                                return 0.07451089218815041;
                            }
                            // Coins 679 and above. Days 3 to 19 give 0.0437, and 20 or more give
                            // 0.0113.
                            if (days_from_purchase <= 19.5)
                            {
                                return 0.043718592964824124;
                            }
                            return 0.01126614091342404;
                        }
                        // Rates above 0.01316 and up to 0.02857. The tree is cut by coins at 529,
                        // 99 and 679 before days.
                        if (coins <= 529.5)
                        {
                            // Acts as coins <= 99. Then lives <= 2.098 acts as lives <= 2.
                            if (coins <= 99.26570892333984)
                            {
                                if (lives <= 2.098482847213745)
                                {
                                    // Coins 0 to 6 with lives at most 2. A rate up to about
                                    // 0.013343 returns 0.0326, and above it returns 0.0024.
                                    if (coins <= 6.5)
                                    {
                                        if (purchases_per_day <= 0.01334322476759553)
                                        {
                                            return 0.03260869565217391;
                                        }
                                        return 0.002402691013935608;
                                    }
                                    // Coins 7 to 99 with lives at most 2 are split at rate 0.01666
                                    // into two small constants.
                                    if (purchases_per_day <= 0.016655108891427517)
                                    {
                                        return 0.00024410486745105698;
                                    }
                                    return 0.0011499236526099498;
                                }
                                // Lives 3 or more with low coins. Days 0 to 2 then depend on
                                // active_days_perc crossing about 0.997.
                                if (days_from_purchase <= 2.5)
                                {
                                    if (active_days_perc <= 0.9970820844173431)
                                    {
                                        return 0.013793103448275862;
                                    }
                                    return 0.053763440860215055;
                                }
                                // Days 3 or more. A rate up to about 0.0253 gives 0.0026, and
                                // above it gives 0.0071.
                                if (purchases_per_day <= 0.02530578337609768)
                                {
                                    return 0.002617372812039915;
                                }
                                return 0.007069913589945012;
                            }
                            // Coins 100 to 529 with 0 or 1 days. Coins 100–149 give 0.1239,
                            // 150–249 give 0.2821, and 250 or more split on whether days are 0.
                            if (days_from_purchase <= 1.5)
                            {
                                if (coins <= 249.5)
                                {
                                    if (coins <= 149.5)
                                    {
                                        return 0.12388591800356506;
                                    }
                                    return 0.28207924391130496;
                                }
                                if (days_from_purchase <= 0.5)
                                {
                                    return 0.0938032973280273;
                                }
                                return 0.04103671706263499;
                            }
                            // Acts as coins <= 249 for 2 or more days. The days cut then separates
                            // up to 14 days from 15 and beyond.
                            if (coins <= 249.5654754638672)
                            {
                                if (days_from_purchase <= 14.5)
                                {
                                    return 0.06977173161171317;
                                }
                                return 0.03820062601086792;
                            }
                            // Coins 250 to 529 with 2 or more days. Up to 17 days gives 0.0254,
                            // and longer gives 0.0124.
                            if (days_from_purchase <= 17.5)
                            {
                                return 0.02543731778425656;
                            }
                            return 0.012378662392020661;
                        }
                        // Coins 530 to 679. Days up to 24, 25 to 140, and 141 or more form three
                        // groups.
                        if (coins <= 679.5)
                        {
                            if (days_from_purchase <= 24.5)
                            {
                                // Acts as powerups <= 9. With progress at most 0.1347 the result
                                // is 0.599, the largest in this rate band.
                                if (powerups <= 9.606745719909668)
                                {
                                    if (progress <= 0.13468721508979797)
                                    {
                                        return 0.5992779783393501;
                                    }
                                    return 0.3979328165374677;
                                }
                                // Acts as powerups <= 28 for 10 or more powerups. Larger counts
                                // return 0.2764.
                                if (powerups <= 28.89016056060791)
                                {
                                    return 0.41196464989802856;
                                }
                                return 0.27640156453715775;
                            }
                            if (days_from_purchase <= 140.5)
                            {
                                // Days 25 to 140. Powerups 9 or fewer give 0.3659, and more give
                                // 0.2027.
                                if (powerups <= 9.980938911437988)
                                {
                                    return 0.36588921282798836;
                                }
                                return 0.20269119400442856;
                            }
                            // Days 141 or more are split only by progress, at about 0.0207.
                            if (progress <= 0.020742966793477535)
                            {
                                return 0.23127035830618892;
                            }
                            return 0.07802487749717302;
                        }
                        // Coins 680 and above. Days 0 to 2 split on powerups at 19, then on coins
                        // at 1099 or 1101.
                        if (days_from_purchase <= 2.5)
                        {
                            if (powerups <= 19.535314559936523)
                            {
                                if (coins <= 1101.5)
                                {
                                    return 0.1865671641791045;
                                }
                                return 0.4319327731092437;
                            }
                            if (coins <= 1099.5)
                            {
                                return 0.07297297297297298;
                            }
                            return 0.19382022471910113;
                        }
                        // Days 3 to 36 split on coins <= 1099. Days 37 to 122 give 0.0479, and 123
                        // or more give 0.0155.
                        if (days_from_purchase <= 36.5)
                        {
                            if (coins <= 1099.5)
                            {
                                return 0.05019908987485779;
                            }
                            return 0.11027774522442282;
                        }
                        if (days_from_purchase <= 122.5)
                        {
                            return 0.04794062176796252;
                        }
                        return 0.015452991452991453;
                    }
                    // Rates above 0.02857 and up to 0.0727. The coin cut here acts as coins <=
                    // 529, and the next acts as coins <= 99.
                    if (coins <= 529.0962524414062)
                    {
                        if (coins <= 99.23855590820312)
                        {
                            // Acts as lives <= 2, so lives 3 or more continue at the powerups
                            // test.
                            if (lives <= 2.0091896057128906)
                            {
                                // With the flag at 0, both this test and the next pass, and lives
                                // 0 versus 1–2 decides between 0.0037 and 0.0013. With the flag at
                                // 1, control goes to the coins <= 4.5 test.
                                if (has_life_lifter <= 0.9446648061275482)
                                {
                                    if (has_life_lifter <= 0.01884101890027523)
                                    {
                                        if (lives <= 0.9737967550754547)
                                        {
                                            return 0.0036558181007579136;
                                        }
                                        return 0.0013209312565358577;
                                    }
                                    return 1d;
                                }
                                // Flag 1 with lives at most 2. Coins 0 to 4 split on lives at 1.
                                // Coins 5 to 99 split on active_days_perc at about 0.99935.
                                if (coins <= 4.5)
                                {
                                    if (lives <= 1.5)
                                    {
                                        return 0.001784121320249777;
                                    }
                                    return 0.021052631578947368;
                                }
                                if (active_days_perc <= 0.9993489682674408)
                                {
                                    return 0.00027056277056277056;
                                }
                                return 0.0015034364261168386;
                            }
                            // Lives 3 or more and coins at most 99. Powerups 0 to 4 are split by
                            // days and progress, and 5 or more by days and rate.
                            if (powerups <= 4.944945812225342)
                            {
                                if (days_from_purchase <= 7.5)
                                {
                                    if (coins <= 4.5)
                                    {
                                        return 0.09090909090909091;
                                    }
                                    return 0.018317503392130258;
                                }
                                // Days 8 or more with few powerups. Progress at most 0.076 gives
                                // 0.0124, and above gives 0.0007.
                                if (progress <= 0.07604672759771347)
                                {
                                    return 0.012420847540185095;
                                }
                                return 0.0007336757153338225;
                            }
                            // Powerups 5 or more. Days 0 to 4 split on active_days_perc at 0.639,
                            // and later days split on rate at 0.0309.
                            if (days_from_purchase <= 4.5)
                            {
                                if (active_days_perc <= 0.6389590203762054)
                                {
                                    return 0.03580562659846547;
                                }
                                return 0.007029876977152899;
                            }
                            if (purchases_per_day <= 0.030871529132127762)
                            {
                                return 0.007135575942915392;
                            }
                            return 0.002269156920928609;
                        }
                        // Coins 100 to 529 with 0 to 2 days. The next cut and its nested 149.03
                        // cut act as coins <= 249 and coins <= 149.
                        if (days_from_purchase <= 2.5)
                        {
                            if (coins <= 249.5)
                            {
                                if (coins <= 149.03004455566406)
                                {
                                    if (powerups <= 9.947276592254639)
                                    {
                                        return 0.23016546457361053;
                                    }
                                    return 0.1363737486095662;
                                }
                                // Coins 150 to 249 with 0 days give 0.4798, the largest in this
                                // branch. Days 1 or 2 give 0.3088.
                                if (days_from_purchase <= 0.5)
                                {
                                    return 0.479814564419548;
                                }
                                return 0.30882727041465274;
                            }
                            // Coins 250 to 529 and 0 to 2 days. Lives 0 or 1 are split by the
                            // flag: 0 gives 0.0777 and 1 gives 0.0372.
                            if (lives <= 1.0524759888648987)
                            {
                                if (has_life_lifter <= 0.9774699211120605)
                                {
                                    return 0.07768762677484788;
                                }
                                return 0.0371562317144529;
                            }
                            // For whole lives of 2 or more this test is false, so they return
                            // 0.1235.
                            if (lives <= 1.9980246424674988)
                            {
                                return 1d;
                            }
                            return 0.12346959950197137;
                        }
                        // Days 3 or more. Acts as coins <= 249, with days cut at 60 and 118 and
                        // coins cut at 166.
                        if (coins <= 249.93890380859375)
                        {
                            if (days_from_purchase <= 60.5)
                            {
                                if (coins <= 166.0076141357422)
                                {
                                    return 0.09343734695305395;
                                }
                                return 0.16439052417572703;
                            }
                            if (days_from_purchase <= 118.5)
                            {
                                return 0.06560159176029963;
                            }
                            return 0.031118697478991597;
                        }
                        // Coins 250 to 529 with 3 or more days. Flag 0 passes this test and the
                        // next, returning 0.0459. Flag 1 continues to the lives split at 1.04.
                        if (has_life_lifter <= 0.9991696178913116)
                        {
                            if (has_life_lifter <= 0.003378948662430048)
                            {
                                return 0.04591253765451335;
                            }
                            return 1d;
                        }
                        if (lives <= 1.039608657360077)
                        {
                            return 0.013943653923081318;
                        }
                        return 0.03139810426540284;
                    }
                    // Acts as coins <= 679 for coins above 529 in this rate band. Days are cut at
                    // 64, 101 and 193.
                    if (coins <= 679.9984741210938)
                    {
                        if (days_from_purchase <= 64.5)
                        {
                            if (powerups <= 20.943076133728027)
                            {
                                // Powerups 20 or fewer and days up to 64. Progress at most 0.1229
                                // then splits on rate at 0.0484, giving 0.6248 or 0.7615.
                                if (progress <= 0.12288699299097061)
                                {
                                    if (purchases_per_day <= 0.04839138127863407)
                                    {
                                        return 0.6247601995140043;
                                    }
                                    return 0.761546499477534;
                                }
                                if (days_from_purchase <= 20.5)
                                {
                                    return 0.5795819935691319;
                                }
                                return 0.30954773869346736;
                            }
                            // Powerups 21 or more. Days 0 to 11 split on rate at 0.043. Later days
                            // split on lives at 4 versus 5 or more.
                            if (days_from_purchase <= 11.5)
                            {
                                if (purchases_per_day <= 0.04301769472658634)
                                {
                                    return 0.45673299398426653;
                                }
                                return 0.5730177993527508;
                            }
                            if (lives <= 4.98484468460083)
                            {
                                return 0.4096318333953142;
                            }
                            return 0.18686868686868688;
                        }
                        // Days 65 to 101. Powerups 15 or fewer split on progress; more powerups
                        // split on active_days_perc at 0.978.
                        if (days_from_purchase <= 101.5)
                        {
                            if (powerups <= 15.906030178070068)
                            {
                                if (progress <= 0.11883515492081642)
                                {
                                    return 0.4878048780487805;
                                }
                                return 0.19095477386934673;
                            }
                            if (active_days_perc <= 0.9783196151256561)
                            {
                                return 0.30998248686514884;
                            }
                            return 0.16826923076923078;
                        }
                        // Days 102 or more. Low active_days_perc splits on powerups at 21.
                        // Otherwise days 103 to 193 give 0.1228 and later days give 0.0257.
                        if (active_days_perc <= 0.8981481492519379)
                        {
                            if (powerups <= 21.5)
                            {
                                return 0.3903654485049834;
                            }
                            return 0.10200364298724955;
                        }
                        if (days_from_purchase <= 193.5)
                        {
                            return 0.12277580071174377;
                        }
                        return 0.025691699604743084;
                    }
                    // Coins 680 and above with days up to 38. The coin cut at 788.92 acts as coins
                    // <= 788, and the lives cut at about 1.0002 acts as lives <= 1.
                    if (days_from_purchase <= 38.5)
                    {
                        if (coins <= 1099.5)
                        {
                            if (coins <= 788.9208068847656)
                            {
                                if (lives <= 1.0002067685127258)
                                {
                                    return 0.12230769230769231;
                                }
                                return 0.3001233806292412;
                            }
                            if (lives <= 1.000206470489502)
                            {
                                return 0.05066344993968637;
                            }
                            return 0.12204563977180113;
                        }
                        // Coins 1100 to 1242. Powerups 21 or fewer give 0.6508, the largest in
                        // this rate band for high coins.
                        if (coins <= 1242.5)
                        {
                            if (powerups <= 21.90531349182129)
                            {
                                return 0.6507523148148148;
                            }
                            return 0.4215885947046843;
                        }
                        if (coins <= 1724.5)
                        {
                            return 0.2825348483073679;
                        }
                        return 0.14213039054551146;
                    }
                    // Days 39 to 70 split on progress at 0.1328 and then on coins. Days 71 or more
                    // split on coins at 1662 and 1099.
                    if (days_from_purchase <= 70.5)
                    {
                        if (progress <= 0.13277792930603027)
                        {
                            if (coins <= 1099.5)
                            {
                                return 0.07675981605942696;
                            }
                            return 0.16326009197751662;
                        }
                        if (coins <= 1713.5)
                        {
                            return 0.06891798759476224;
                        }
                        return 0.019696969696969695;
                    }
                    if (coins <= 1662.5)
                    {
                        if (coins <= 1099.5)
                        {
                            return 0.020758768790264854;
                        }
                        return 0.09269808389435526;
                    }
                    if (progress <= 0.15233587473630905)
                    {
                        return 0.021560815561284273;
                    }
                    return 0.003787878787878788;
                }
                // Rates above 0.0727 and up to 0.258. The cut at 529.013 acts as coins <= 529, and
                // the one at 100.0129 as coins <= 100.
                if (coins <= 529.0130004882812)
                {
                    if (coins <= 100.01291275024414)
                    {
                        // Acts as coins <= 99, so coins of exactly 100 fail here and go to the
                        // days_from_purchase <= 2.5 test.
                        if (coins <= 99.01823425292969)
                        {
                            if (lives <= 4.001590013504028)
                            {
                                // Lives 0 to 4 with coins at most 99 are split into progress
                                // bands. At most 0.01502 returns 0.01004. Above that and up to
                                // 0.01654 returns 0.0024. Above 0.01654 and up to 0.02248 returns
                                // 1, so progress 0.02 yields 1.
                                if (progress <= 0.022483032196760178)
                                {
                                    if (progress <= 0.01653656829148531)
                                    {
                                        if (progress <= 0.015018857084214687)
                                        {
                                            return 0.010040720700619178;
                                        }
                                        return 0.0024040773151264546;
                                    }
                                    return 1d;
                                }
                                // Progress above 0.02248. Lives 0 return 0.0021, lives 1 or 2
                                // return 0.00096, and lives 3 or 4 fail the 2.9087 test and return
                                // 0.0061.
                                if (lives <= 2.006485939025879)
                                {
                                    if (lives <= 0.9960679709911346)
                                    {
                                        return 0.002086393376952864;
                                    }
                                    return 0.0009637845696456866;
                                }
                                if (lives <= 2.908713698387146)
                                {
                                    return 1d;
                                }
                                return 0.00611439842209073;
                            }
                            // Lives 5 or more fail this test because 5 exceeds 4.9887, and
                            // continue to the days split. For example, days 10 returns 0.0180.
                            if (lives <= 4.988688945770264)
                            {
                                return 1d;
                            }
                            if (days_from_purchase <= 7.5)
                            {
                                if (progress <= 0.07722122967243195)
                                {
                                    return 0.036686390532544376;
                                }
                                return 0.01829652996845426;
                            }
                            if (days_from_purchase <= 17.5)
                            {
                                return 0.01795020266357846;
                            }
                            return 0.00598380851812742;
                        }
                        // Reached by coins of exactly 100. Days 0 to 2 split on powerups at 5,
                        // then on rate or the flag. Days 3 or more split on lives at 1.
                        if (days_from_purchase <= 2.5)
                        {
                            if (powerups <= 5.5)
                            {
                                if (purchases_per_day <= 0.12321428582072258)
                                {
                                    if (purchases_per_day <= 0.09371635690331459)
                                    {
                                        return 0.02127659574468085;
                                    }
                                    return 0.14;
                                }
                                // Rates above 0.1232 with powerups at most 5. Progress at most
                                // 0.0228 gives 0.519, and above gives 0.269.
                                if (progress <= 0.02281401865184307)
                                {
                                    return 0.5189873417721519;
                                }
                                return 0.2694610778443114;
                            }
                            // Powerups 6 or more. Flag 0 splits on progress at 0.0083. Flag 1
                            // returns 0.0861 for up to 81 powerups and 0.3636 above.
                            if (has_life_lifter <= 0.9903885424137115)
                            {
                                if (progress <= 0.008298898115754128)
                                {
                                    return 0d;
                                }
                                return 0.2454212454212454;
                            }
                            if (powerups <= 81d)
                            {
                                return 0.0860655737704918;
                            }
                            return 0.36363636363636365;
                        }
                        if (lives <= 1.0574080348014832)
                        {
                            // Lives 0 or 1 with 3 or more days. Flag 0 splits on days at 23. Flag
                            // 1 splits on powerups at 2.
                            if (has_life_lifter <= 0.6015699356794357)
                            {
                                if (days_from_purchase <= 23.5)
                                {
                                    return 0.10720562390158173;
                                }
                                return 0.014423076923076924;
                            }
                            if (powerups <= 2.5)
                            {
                                return 0.0547945205479452;
                            }
                            return 0.00975609756097561;
                        }
                        // Lives 2 or more. Progress at most 0.0082 splits on active_days_perc.
                        // Above 0.0082 and up to 0.01478 returns 1, and higher returns 0.1749.
                        if (progress <= 0.008230591658502817)
                        {
                            if (active_days_perc <= 0.6735103130340576)
                            {
                                return 0d;
                            }
                            return 0.08064516129032258;
                        }
                        if (progress <= 0.014775298070162535)
                        {
                            return 1d;
                        }
                        return 0.17491166077738515;
                    }
                    // Acts as coins <= 249 for coins 101 and up. Days 0 to 2 take the first block;
                    // the cut at 149.06 acts as coins <= 149.
                    if (coins <= 249.99921417236328)
                    {
                        if (days_from_purchase <= 2.5)
                        {
                            if (coins <= 149.06230926513672)
                            {
                                // Powerups 8 or fewer split on progress at 0.0702. Otherwise the
                                // cut at 114.0046 acts as coins <= 114, giving 0.1662 or 0.2813.
                                if (powerups <= 8.95878791809082)
                                {
                                    if (progress <= 0.07024531438946724)
                                    {
                                        return 0.43876778048985776;
                                    }
                                    return 0.2841889117043121;
                                }
                                if (coins <= 114.00459289550781)
                                {
                                    return 0.16623059480202337;
                                }
                                return 0.2812625116775657;
                            }
                            // Coins 150 to 249 with 0 to 2 days. Progress up to 0.01653 gives
                            // 0.537. Up to 0.03007 it gives 0.831. Above that it splits on rate at
                            // 0.1467.
                            if (progress <= 0.03007498010993004)
                            {
                                if (progress <= 0.01653188932687044)
                                {
                                    return 0.5366683341670836;
                                }
                                return 0.8314432989690722;
                            }
                            if (purchases_per_day <= 0.14667338132858276)
                            {
                                return 0.4476175449668665;
                            }
                            return 0.5822730568923462;
                        }
                        // Days 3 or more, coins 101 to 149. Flag 0 passes both flag tests and
                        // returns 0.1855. Flag 1 splits on days at 23.
                        if (coins <= 149.00437927246094)
                        {
                            if (has_life_lifter <= 0.9994750618934631)
                            {
                                if (has_life_lifter <= 0.00019117309420835227)
                                {
                                    return 0.1854575509685076;
                                }
                                return 1d;
                            }
                            if (days_from_purchase <= 23.5)
                            {
                                return 0.12610602446718475;
                            }
                            return 0.043560606060606064;
                        }
                        // Coins 150 to 249 with 3 or more days. Up to 22 days, flag 0 gives 0.4378
                        // and flag 1 gives 0.2672. Later days split at 50.
                        if (days_from_purchase <= 22.5)
                        {
                            if (has_life_lifter <= 0.9997056126594543)
                            {
                                return 0.4377823571371958;
                            }
                            return 0.2671774937777902;
                        }
                        if (days_from_purchase <= 50.5)
                        {
                            return 0.21431807884005438;
                        }
                        return 0.08999835769420265;
                    }
                    // Coins 250 to 529. Flag 0 passes both flag tests and reaches the progress
                    // split. Flag 1 goes to the lives test at 1.0079.
                    if (has_life_lifter <= 0.9998359382152557)
                    {
                        if (has_life_lifter <= 0.0003748344606719911)
                        {
                            // Progress at most 0.0248 returns 0.2135. Above that and up to 0.03006
                            // returns 1. Higher progress splits on lives at 1.
                            if (progress <= 0.030064632184803486)
                            {
                                if (progress <= 0.024798215366899967)
                                {
                                    return 0.21351039260969976;
                                }
                                return 1d;
                            }
                            if (lives <= 1.0031698346138)
                            {
                                return 0.08594293667362561;
                            }
                            return 0.17174142171214427;
                        }
                        return 1d;
                    }
                    // Flag 1 and lives 0 or 1. Days 0 to 9 split on powerups at 27, and later days
                    // split on progress at 0.030.
                    if (lives <= 1.0079311728477478)
                    {
                        if (days_from_purchase <= 9.5)
                        {
                            if (powerups <= 27.99982738494873)
                            {
                                return 0.0728263562051028;
                            }
                            return 0.029592909719092685;
                        }
                        if (progress <= 0.03003759402781725)
                        {
                            return 0.043333333333333335;
                        }
                        return 0.016838424733161574;
                    }
                    // Flag 1, lives 2 or more. Days 0 to 7 split on powerups at 19, and later days
                    // split on progress at 0.0218.
                    if (days_from_purchase <= 7.5)
                    {
                        if (powerups <= 19.93146800994873)
                        {
                            return 0.18205128205128204;
                        }
                        return 0.0845823167189497;
                    }
                    if (progress <= 0.02178904227912426)
                    {
                        return 0.14963503649635038;
                    }
                    return 0.050131033899737935;
                }
                // Acts as coins <= 679 for coins 530 and up in this rate band. Days 0 to 38 hold
                // the highest constants below the root split, up to 0.9236.
                if (coins <= 679.9982604980469)
                {
                    if (days_from_purchase <= 38.5)
                    {
                        if (powerups <= 21.998787879943848)
                        {
                            // Powerups 21 or fewer and progress at most 0.1172. Trace: rate 0.15
                            // and lives 3 fail the 0.1362 test, pass the 4.998 lives test, and
                            // return 0.9236.
                            if (progress <= 0.11717948690056801)
                            {
                                if (purchases_per_day <= 0.13622409105300903)
                                {
                                    if (progress <= 0.008275964297354221)
                                    {
                                        return 0.6293785310734463;
                                    }
                                    return 0.8559839237868413;
                                }
                                if (lives <= 4.998058319091797)
                                {
                                    return 0.9235581735581736;
                                }
                                return 0.7752391073326249;
                            }
                            if (purchases_per_day <= 0.13326143473386765)
                            {
                                if (days_from_purchase <= 14.5)
                                {
                                    return 0.7214315613227291;
                                }
                                return 0.5322415557830092;
                            }
                            if (lives <= 4.9982264041900635)
                            {
                                return 0.8439160587228677;
                            }
                            return 0.5673575129533679;
                        }
                        // Powerups 22 or more. The rate cut at 0.1355 comes first, then lives at 4
                        // versus 5 or more.
                        if (purchases_per_day <= 0.13549261540174484)
                        {
                            if (lives <= 4.990784645080566)
                            {
                                if (progress <= 0.008298898115754128)
                                {
                                    return 0.3074074074074074;
                                }
                                return 0.6873100853711475;
                            }
                            if (purchases_per_day <= 0.0836247093975544)
                            {
                                return 0.1695906432748538;
                            }
                            return 0.44499178981937604;
                        }
                        // For whole lives this acts as lives <= 4. The coin cut that follows acts
                        // as coins <= 558.
                        if (lives <= 4.999996900558472)
                        {
                            if (coins <= 558.0372009277344)
                            {
                                return 0.7298329355608592;
                            }
                            return 0.8396425061999906;
                        }
                        if (powerups <= 50.5)
                        {
                            return 0.5957446808510638;
                        }
                        return 0.40399002493765584;
                    }
                    // Days 39 or more. Progress at most 0.0458 splits on powerups at 13. Higher
                    // progress splits on days at 80.
                    if (progress <= 0.04578824155032635)
                    {
                        if (powerups <= 13.990661144256592)
                        {
                            if (days_from_purchase <= 80.5)
                            {
                                if (active_days_perc <= 0.9405717849731445)
                                {
                                    return 0.8839590443686007;
                                }
                                return 0.625;
                            }
                            if (active_days_perc <= 0.6512570679187775)
                            {
                                return 0.6875;
                            }
                            return 0.3333333333333333;
                        }
                        // Powerups 14 or more with low progress. Lives 0 or 1 give 0.4617, lives 2
                        // give 0.73, and lives 3 or more split on rate at 0.1244.
                        if (lives <= 2.9566197395324707)
                        {
                            if (lives <= 1.0616705417633057)
                            {
                                return 0.46174142480211083;
                            }
                            return 0.73;
                        }
                        if (purchases_per_day <= 0.12443815544247627)
                        {
                            return 0.16417910447761194;
                        }
                        return 0.46745562130177515;
                    }
                    // Progress above 0.0458. Days 39 to 80 split on lives and active_days_perc.
                    // Later days split on active_days_perc at 0.885, then powerups or days.
                    if (days_from_purchase <= 80.5)
                    {
                        if (lives <= 4.94091010093689)
                        {
                            if (progress <= 0.1316809505224228)
                            {
                                return 0.4833219877467665;
                            }
                            return 0.28544061302681994;
                        }
                        if (active_days_perc <= 0.5522005259990692)
                        {
                            return 0.6428571428571429;
                        }
                        return 0.14344262295081966;
                    }
                    if (active_days_perc <= 0.8847179114818573)
                    {
                        if (powerups <= 4.966847658157349)
                        {
                            return 0.5053763440860215;
                        }
                        return 0.2646370023419204;
                    }
                    if (days_from_purchase <= 99.5)
                    {
                        return 0.25249169435215946;
                    }
                    return 0.11153119092627599;
                }
                // Coins 680 and above with a rate up to 0.258. Days 0 to 22 are split by coin cuts
                // that act as coins <= 1099 and coins <= 834.
                if (days_from_purchase <= 22.5)
                {
                    if (coins <= 1099.4827270507812)
                    {
                        if (coins <= 834.8373413085938)
                        {
                            // Acts as lives <= 1. Flag 0 gives 0.3621 and flag 1 gives 0.2088.
                            // Lives 2 or more split the same way, giving 0.6323 or 0.4498.
                            if (lives <= 1.0003207921981812)
                            {
                                if (has_life_lifter <= 0.9989096820354462)
                                {
                                    return 0.3621017092213547;
                                }
                                return 0.20882233913395387;
                            }
                            if (has_life_lifter <= 0.9973072409629822)
                            {
                                return 0.6323099415204678;
                            }
                            return 0.44978046103183317;
                        }
                        // Coins 835 to 1099. Lives 0 or 1 split on the flag. Lives 2 or more fail
                        // the 1.9996 test and return 0.2300.
                        if (lives <= 1.000428855419159)
                        {
                            if (has_life_lifter <= 0.9926257431507111)
                            {
                                return 0.16226912928759896;
                            }
                            return 0.07806219589591708;
                        }
                        if (lives <= 1.9996123909950256)
                        {
                            return 1d;
                        }
                        return 0.23001020755358967;
                    }
                    // Acts as coins <= 1251. The nested cut acts as coins <= 1149, and powerups 23
                    // or fewer there give 0.9166.
                    if (coins <= 1251.9907836914062)
                    {
                        if (coins <= 1149.9957885742188)
                        {
                            if (powerups <= 23.98600482940674)
                            {
                                return 0.9166056389600878;
                            }
                            return 0.8125716469239588;
                        }
                        if (powerups <= 24.977734565734863)
                        {
                            return 0.7977512683395036;
                        }
                        return 0.6287655719139298;
                    }
                    // Coins 1252 and above. Low progress splits on rate at 0.1721. Higher progress
                    // splits on coins at 1667.
                    if (progress <= 0.137088805437088)
                    {
                        if (purchases_per_day <= 0.1720944046974182)
                        {
                            return 0.4487743263473054;
                        }
                        return 0.6269414795730586;
                    }
                    if (coins <= 1667.5)
                    {
                        return 0.4219199581480513;
                    }
                    return 0.256344196831122;
                }
                // Days 23 to 44. The coin cuts act as coins <= 734 and coins <= 1237.
                if (days_from_purchase <= 44.5)
                {
                    if (progress <= 0.13725067675113678)
                    {
                        if (coins <= 1099.5)
                        {
                            if (coins <= 734.9230651855469)
                            {
                                return 0.3478964401294498;
                            }
                            return 0.11021759697256386;
                        }
                        if (coins <= 1237.8075561523438)
                        {
                            return 0.6372795969773299;
                        }
                        return 0.27976002526049887;
                    }
                    if (progress <= 0.1969100460410118)
                    {
                        if (coins <= 718.5)
                        {
                            return 0.21875;
                        }
                        return 0.063125;
                    }
                    if (coins <= 1100.5)
                    {
                        return 0.07212475633528265;
                    }
                    return 0.22128851540616246;
                }
                // Days 45 or more. Low active_days_perc splits on progress, then on powerups or
                // coins. Otherwise days are cut at 81, then progress or coins at 1348.
                if (active_days_perc <= 0.7628093659877777)
                {
                    if (progress <= 0.03831473924219608)
                    {
                        if (powerups <= 12.959453582763672)
                        {
                            return 0.4461538461538462;
                        }
                        return 0.20108695652173914;
                    }
                    if (coins <= 1742d)
                    {
                        return 0.127420998980632;
                    }
                    return 0.05030181086519115;
                }
                if (days_from_purchase <= 81.5)
                {
                    if (progress <= 0.1298554614186287)
                    {
                        return 0.11556350626118068;
                    }
                    return 0.041200406917599186;
                }
                if (coins <= 1348.5)
                {
                    return 0.03588516746411483;
                }
                return 0.01201716738197425;
            }
            // Rates above 0.258, or NaN. The cut acts as coins <= 99. For example, a rate of 0.5
            // with 600 coins fails this test and goes on to the 0.8435 rate test.
            if (coins <= 99.01669311523438)
            {
                // Acts as lives <= 4. Lives 5 or more fail the 4.9953 test that follows and
                // continue to the days split.
                if (lives <= 4.003734588623047)
                {
                    // Progress bands for lives 0 to 4. Up to 0.00827 the rate test follows. Above
                    // 0.00827 up to 0.01503 returns 1. Above 0.01503 up to 0.01653 goes to the
                    // rate test at 1.16. Above 0.01653 up to 0.0225 returns 1.
                    if (progress <= 0.02249979879707098)
                    {
                        if (progress <= 0.0165311386808753)
                        {
                            if (progress <= 0.015031644143164158)
                            {
                                if (progress <= 0.008266192860901356)
                                {
                                    // Lowest progress. A rate up to 1.577 splits on lives at 2. A
                                    // higher rate splits on the flag: 0 gives 0.0423 and 1 gives
                                    // 0.0024.
                                    if (purchases_per_day <= 1.5769737362861633)
                                    {
                                        if (lives <= 2.0181496143341064)
                                        {
                                            return 0.007980209081477934;
                                        }
                                        return 0.0214342418629267;
                                    }
                                    if (has_life_lifter <= 0.5032536829821765)
                                    {
                                        return 0.042309606769537086;
                                    }
                                    return 0.0024390243902439024;
                                }
                                return 1d;
                            }
                            // Progress above 0.01503 and up to 0.01653. A rate up to 1.16 splits
                            // on lives at 2. A higher rate splits on powerups at 2, then on lives.
                            if (purchases_per_day <= 1.159941852092743)
                            {
                                if (lives <= 2.0412579774856567)
                                {
                                    if (active_days_perc <= 0.06632038205862045)
                                    {
                                        return 0.027777777777777776;
                                    }
                                    return 0.0033620275612369307;
                                }
                                if (powerups <= 2.5)
                                {
                                    return 0.04436860068259386;
                                }
                                return 0.011333585190782017;
                            }
                            if (powerups <= 2.905295968055725)
                            {
                                if (lives <= 1.5)
                                {
                                    return 0.03358778625954199;
                                }
                                return 0.2864583333333333;
                            }
                            if (lives <= 1.0654265880584717)
                            {
                                return 0.009782868050584585;
                            }
                            return 0.04103273397879207;
                        }
                        return 1d;
                    }
                    // Progress above 0.0225. Acts as lives <= 2, then a rate cut at about 1.793
                    // divides the two sub-blocks.
                    if (lives <= 2.021586298942566)
                    {
                        if (purchases_per_day <= 1.7929183840751648)
                        {
                            // Progress at most 0.0696. A very low active_days_perc returns 0.2;
                            // otherwise the rate decides at 1.157.
                            if (progress <= 0.06964248791337013)
                            {
                                if (active_days_perc <= 0.03203363250941038)
                                {
                                    return 0.2;
                                }
                                if (purchases_per_day <= 1.1570489406585693)
                                {
                                    return 0.004453520031116297;
                                }
                                return 0.011831340465701699;
                            }
                            // Progress above 0.0696. Flag 0 passes both flag tests and returns
                            // 0.0020. Flag 1 returns 0.0007 for lives up to 1 and 0.0024 for lives
                            // of 2.
                            if (has_life_lifter <= 0.9934418201446533)
                            {
                                if (has_life_lifter <= 0.05486838147044182)
                                {
                                    return 0.0020307592331853135;
                                }
                                return 1d;
                            }
                            if (lives <= 1.5)
                            {
                                return 0.0007065806208488389;
                            }
                            return 0.002445414847161572;
                        }
                        // A rate above 1.7929. Progress up to 0.0605 splits on powerups at 3.
                        // Above that, a rate up to 1.7946 splits on powerups at 13.
                        if (progress <= 0.06047544442117214)
                        {
                            if (powerups <= 3.905808687210083)
                            {
                                if (has_life_lifter <= 0.08371838182210922)
                                {
                                    return 0.030601092896174863;
                                }
                                return 0.1854066985645933;
                            }
                            if (progress <= 0.058051830157637596)
                            {
                                return 0.019769357495881382;
                            }
                            return 0.4;
                        }
                        if (purchases_per_day <= 1.7946377992630005)
                        {
                            if (powerups <= 13.5)
                            {
                                return 0d;
                            }
                            return 0.2;
                        }
                        if (powerups <= 1.8013476133346558)
                        {
                            return 0.012516184721622789;
                        }
                        return 0.004079918401631967;
                    }
                    // Lives 3 or 4 fail this test, since 3 exceeds 2.998, and move on to the flag
                    // check.
                    if (lives <= 2.997960925102234)
                    {
                        return 1d;
                    }
                    // Flag 0 passes both flag tests and splits on powerups at 2. Flag 1 splits on
                    // rate at 1.792, then on rate at 0.854 or on progress.
                    if (has_life_lifter <= 0.9980728328227997)
                    {
                        if (has_life_lifter <= 0.0015295901102945209)
                        {
                            if (powerups <= 2.7019823789596558)
                            {
                                return 0.055495103373231776;
                            }
                            return 0.021346608167397908;
                        }
                        return 1d;
                    }
                    if (purchases_per_day <= 1.7919849157333374)
                    {
                        if (purchases_per_day <= 0.8544155955314636)
                        {
                            return 0.0034103239807781738;
                        }
                        return 0.01166747690811862;
                    }
                    if (progress <= 0.06807149201631546)
                    {
                        return 0.077524893314367;
                    }
                    return 0.01053639846743295;
                }
                if (lives <= 4.995257377624512)
                {
                    return 1d;
                }
                // Lives 5 or more and coins at most 99. Days 0 to 4 split on progress at 0.0686,
                // then on powerups, rate and whether days are 0.
                if (days_from_purchase <= 4.5)
                {
                    if (progress <= 0.06861982494592667)
                    {
                        // Acts as powerups <= 6. A rate up to 1.0619 then splits on
                        // active_days_perc. A higher rate gives 0.2027 at 0 days and 0.4716
                        // otherwise.
                        if (powerups <= 6.800785779953003)
                        {
                            if (purchases_per_day <= 1.0618622303009033)
                            {
                                if (active_days_perc <= 0.9969635903835297)
                                {
                                    return 0.12287104622871046;
                                }
                                return 0.04128440366972477;
                            }
                            if (days_from_purchase <= 0.5)
                            {
                                return 0.2027491408934708;
                            }
                            return 0.47157190635451507;
                        }
                        if (purchases_per_day <= 3.819547653198242)
                        {
                            if (days_from_purchase <= 0.5)
                            {
                                return 0.04151898734177215;
                            }
                            return 0.09012875536480687;
                        }
                        if (days_from_purchase <= 0.5)
                        {
                            return 0.13846153846153847;
                        }
                        return 0.5333333333333333;
                    }
                    // Progress above 0.0686 and 0 days. This coin cut passes only coins of 0 or
                    // less, returning 0.2857. Otherwise the rate at 0.80 decides.
                    if (days_from_purchase <= 0.5)
                    {
                        if (coins <= 0.6458498239517212)
                        {
                            return 0.2857142857142857;
                        }
                        if (purchases_per_day <= 0.8003212809562683)
                        {
                            return 0.0068560235063663075;
                        }
                        return 0.02764277035236938;
                    }
                    // Days 1 to 4. A rate up to 0.88 splits on coins at 6. A higher rate splits on
                    // powerups at 33.
                    if (purchases_per_day <= 0.8797206878662109)
                    {
                        if (coins <= 6.5)
                        {
                            return 0.16666666666666666;
                        }
                        return 0.03085399449035813;
                    }
                    if (powerups <= 33.26171112060547)
                    {
                        return 0.08203530633437175;
                    }
                    return 0.2222222222222222;
                }
                // Days 5 or 6. The cut acts as coins <= 45. Powerups of 0 or less then split on
                // coins at 69.
                if (days_from_purchase <= 6.5)
                {
                    if (coins <= 45.582130432128906)
                    {
                        if (active_days_perc <= 0.5752876698970795)
                        {
                            if (active_days_perc <= 0.527046799659729)
                            {
                                return 0.05263157894736842;
                            }
                            return 0.5;
                        }
                        if (progress <= 0.1115555576980114)
                        {
                            return 0.027559055118110236;
                        }
                        return 0.11267605633802817;
                    }
                    if (powerups <= 0.5)
                    {
                        if (coins <= 69.5)
                        {
                            return 0.2;
                        }
                        return 0d;
                    }
                    if (purchases_per_day <= 0.3080878108739853)
                    {
                        return 0.0625;
                    }
                    return 0.015779092702169626;
                }
                // Days 7 or more. Progress is cut at 0.0167, 0.0228 and 0.1225, and the last
                // progress band splits on rate at 0.2956.
                if (progress <= 0.02281401865184307)
                {
                    if (progress <= 0.01673903875052929)
                    {
                        if (days_from_purchase <= 17.5)
                        {
                            return 0.03349282296650718;
                        }
                        return 0.0044943820224719105;
                    }
                    if (powerups <= 31.5)
                    {
                        return 0.043478260869565216;
                    }
                    return 0.4;
                }
                if (progress <= 0.12254411354660988)
                {
                    if (purchases_per_day <= 0.9641165435314178)
                    {
                        return 0.004006868918145392;
                    }
                    return 0.014742014742014743;
                }
                if (purchases_per_day <= 0.2955901771783829)
                {
                    return 0.08163265306122448;
                }
                return 0.013377926421404682;
            }
            // Coins 100 and up with a rate above 0.258. Rates up to 0.8435 stay here. Trace: rate
            // 0.5, coins 600, days 10, lives 3 and progress 0.05 reach 0.9694.
            if (purchases_per_day <= 0.8435121774673462)
            {
                if (coins <= 529.0404357910156)
                {
                    // Coin cuts acting as coins <= 529, coins <= 249 and coins <= 149 form the
                    // first three coin groups.
                    if (coins <= 249.98975372314453)
                    {
                        if (coins <= 149.00079345703125)
                        {
                            // Coins 100 to 149 with 0 to 3 days. The cut acts as coins <= 114,
                            // then the flag or lives (0 versus 1 or more) decides.
                            if (days_from_purchase <= 3.5)
                            {
                                if (coins <= 114.00094604492188)
                                {
                                    if (has_life_lifter <= 0.9977326095104218)
                                    {
                                        return 0.45659409235889614;
                                    }
                                    return 0.2801740887541774;
                                }
                                if (lives <= 0.9998318552970886)
                                {
                                    return 0.6602957418088109;
                                }
                                return 0.48632913258161986;
                            }
                            // Days 4 to 14 split on the flag: 0 gives 0.4077 and 1 gives 0.2449.
                            // Days 15 to 35 give 0.1827, and later days give 0.0687.
                            if (days_from_purchase <= 14.5)
                            {
                                if (has_life_lifter <= 0.9991332292556763)
                                {
                                    return 0.4077339627881144;
                                }
                                return 0.24485866132634984;
                            }
                            if (days_from_purchase <= 35.5)
                            {
                                return 0.18271689108573377;
                            }
                            return 0.06873905429071804;
                        }
                        // Coins 150 to 249. Days 0 to 6 split on lives at 4, then on progress.
                        // Later days split on days at 22, then on progress.
                        if (days_from_purchase <= 6.5)
                        {
                            if (lives <= 4.9996678829193115)
                            {
                                if (progress <= 0.0451126154512167)
                                {
                                    return 0.8445762844174817;
                                }
                                return 0.7312287608934614;
                            }
                            if (progress <= 0.037807319313287735)
                            {
                                return 0.5786516853932584;
                            }
                            return 0.3484491202612008;
                        }
                        if (days_from_purchase <= 22.5)
                        {
                            if (progress <= 0.04510941170156002)
                            {
                                return 0.6301402709507253;
                            }
                            return 0.4333477446317913;
                        }
                        if (progress <= 0.037807319313287735)
                        {
                            return 0.37988826815642457;
                        }
                        return 0.1537618699780862;
                    }
                    // Coins 250 to 529. Progress at most 0.01653 gives 0.3454. Above that up to
                    // 0.02255 gives 1. Then up to 0.0248 splits on powerups. Then up to 0.03007
                    // gives 1.
                    if (progress <= 0.030068770982325077)
                    {
                        if (progress <= 0.024796511977910995)
                        {
                            if (progress <= 0.022550387308001518)
                            {
                                if (progress <= 0.01653012726455927)
                                {
                                    return 0.34538576035723145;
                                }
                                return 1d;
                            }
                            if (powerups <= 22.964588165283203)
                            {
                                return 0.22000595415302174;
                            }
                            return 0.08600847970926712;
                        }
                        return 1d;
                    }
                    // Progress above 0.03007. Flag 0 passes both flag tests and splits on lives at
                    // 1. Flag 1 gives 0.1467 or 0.0539 for lives 0 or 1, and 0.2209 for lives 2 or
                    // more.
                    if (has_life_lifter <= 0.9997854828834534)
                    {
                        if (has_life_lifter <= 2.5963556254282594e-05)
                        {
                            if (lives <= 1.0027385354042053)
                            {
                                return 0.20766852812126047;
                            }
                            return 0.3446276732800825;
                        }
                        return 1d;
                    }
                    if (lives <= 1.0001112222671509)
                    {
                        if (days_from_purchase <= 4.5)
                        {
                            return 0.14665271966527196;
                        }
                        return 0.05389019872010778;
                    }
                    if (lives <= 1.991356611251831)
                    {
                        return 1d;
                    }
                    return 0.22091398922370784;
                }
                // Acts as coins <= 679. Days 0 to 14 hold constants near 0.94 to 0.97 when lives
                // are at most 4.
                if (coins <= 679.9820556640625)
                {
                    if (days_from_purchase <= 14.5)
                    {
                        if (lives <= 4.999501705169678)
                        {
                            // Trace: progress 0.05 passes, and a rate of 0.5 fails the 0.4127
                            // test, so the result is 0.9694.
                            if (progress <= 0.1370966136455536)
                            {
                                if (purchases_per_day <= 0.41269855201244354)
                                {
                                    return 0.9442444080741953;
                                }
                                return 0.9693969555035129;
                            }
                            if (purchases_per_day <= 0.47229066491127014)
                            {
                                return 0.8923215087561742;
                            }
                            return 0.9450220637127486;
                        }
                        // Lives 5 or more with up to 14 days. Progress at most 0.1278 splits on
                        // powerups at 23, and higher progress splits at 59.
                        if (progress <= 0.12778782099485397)
                        {
                            if (powerups <= 23.942683219909668)
                            {
                                return 0.8831546707503829;
                            }
                            return 0.7720496894409938;
                        }
                        if (powerups <= 59.554237365722656)
                        {
                            return 0.7283500455788514;
                        }
                        return 0.44664031620553357;
                    }
                    // Days 15 or more. Progress up to 0.0307 splits on lives. Up to 0.0966 it
                    // splits on days at 59. Higher progress splits on days at 48, then rate or
                    // active_days_perc.
                    if (progress <= 0.0966327078640461)
                    {
                        if (progress <= 0.03069237247109413)
                        {
                            if (lives <= 4.993458986282349)
                            {
                                return 0.9429164504411002;
                            }
                            return 0.69;
                        }
                        if (days_from_purchase <= 59.5)
                        {
                            return 0.7924187725631769;
                        }
                        return 0.563573883161512;
                    }
                    if (days_from_purchase <= 48.5)
                    {
                        if (purchases_per_day <= 0.4287331998348236)
                        {
                            return 0.54341164453524;
                        }
                        return 0.7817531305903399;
                    }
                    if (active_days_perc <= 0.8785059154033661)
                    {
                        return 0.4824561403508772;
                    }
                    return 0.13694267515923567;
                }
                // Coins 680 to 1099. The nested cut acts as coins <= 879, with lives 0 or 1
                // against 2 or more deciding the days cut used.
                if (coins <= 1099.1004638671875)
                {
                    if (coins <= 879.9588012695312)
                    {
                        if (lives <= 1.0003221035003662)
                        {
                            if (days_from_purchase <= 7.5)
                            {
                                return 0.5504733256657525;
                            }
                            return 0.1895424836601307;
                        }
                        if (days_from_purchase <= 11.5)
                        {
                            return 0.7535041655150629;
                        }
                        return 0.36602316602316604;
                    }
                    // Coins 880 to 1099. Progress at most 0.0682 splits on days at 7, and higher
                    // progress splits on days at 2.
                    if (progress <= 0.06817721948027611)
                    {
                        if (days_from_purchase <= 7.5)
                        {
                            return 0.4975310489301212;
                        }
                        return 0.14285714285714285;
                    }
                    if (days_from_purchase <= 2.5)
                    {
                        return 0.31100299401197606;
                    }
                    return 0.10373792524149517;
                }
                // Acts as coins <= 1300. Up to 28 days, coins 1100 to 1149 give 0.9719 and 1150 or
                // more give 0.8980.
                if (coins <= 1300.9690551757812)
                {
                    if (days_from_purchase <= 28.5)
                    {
                        if (coins <= 1149.9923706054688)
                        {
                            return 0.9719035302959966;
                        }
                        return 0.8979944215699296;
                    }
                    if (progress <= 0.03005970362573862)
                    {
                        return 0.869281045751634;
                    }
                    return 0.3339191564147627;
                }
                // Coins 1301 and above. Days up to 14 split on progress at 0.136. Days 15 to 22
                // give 0.3636, and later days give 0.1103.
                if (days_from_purchase <= 14.5)
                {
                    if (progress <= 0.1359892413020134)
                    {
                        return 0.7742084371826825;
                    }
                    return 0.6274377942165433;
                }
                if (days_from_purchase <= 22.5)
                {
                    return 0.36356073211314477;
                }
                return 0.11034265954102483;
            }
            // A rate above 0.8435. The cut acts as coins <= 529; higher coins continue at the
            // 679.99 test.
            if (coins <= 529.0068054199219)
            {
                if (coins <= 249.994873046875)
                {
                    // Coins 100 to 249 with 0 to 2 days. The cut acts as coins <= 149, then the
                    // rate is cut at about 1.98 or 1.89 and lives at 4 versus 5 or more.
                    if (days_from_purchase <= 2.5)
                    {
                        if (coins <= 149.00365447998047)
                        {
                            if (purchases_per_day <= 1.9846522808074951)
                            {
                                if (powerups <= 19.97360897064209)
                                {
                                    return 0.7490165614359856;
                                }
                                return 0.5441004493137195;
                            }
                            if (lives <= 4.999175071716309)
                            {
                                return 0.9190035994764398;
                            }
                            return 0.5864234449760766;
                        }
                        if (purchases_per_day <= 1.890181541442871)
                        {
                            if (lives <= 4.999646425247192)
                            {
                                return 0.9145466543486868;
                            }
                            return 0.6333333333333333;
                        }
                        // Lives 4 or fewer here give 0.9794, and lives 5 or more give 0.8249.
                        if (lives <= 4.999903202056885)
                        {
                            return 0.9793989048426919;
                        }
                        return 0.824945295404814;
                    }
                    // Days 3 or more. Coins up to 149 split on days at 7 and 20. Coins 150 to 249
                    // split on days at 15, then on lives or active_days_perc.
                    if (coins <= 149.00395965576172)
                    {
                        if (days_from_purchase <= 7.5)
                        {
                            if (progress <= 0.06866487115621567)
                            {
                                return 0.605606258148631;
                            }
                            return 0.4268153881174596;
                        }
                        if (days_from_purchase <= 20.5)
                        {
                            return 0.2815686274509804;
                        }
                        return 0.10083565459610028;
                    }
                    if (days_from_purchase <= 15.5)
                    {
                        if (lives <= 4.9993860721588135)
                        {
                            return 0.7897211240517149;
                        }
                        return 0.4300341296928328;
                    }
                    if (active_days_perc <= 0.659501314163208)
                    {
                        return 0.6056782334384858;
                    }
                    return 0.22580645161290322;
                }
                // Coins 250 to 529. Rates up to 1.957, up to 3.887, and above form three groups,
                // each split further by progress and powerups.
                if (purchases_per_day <= 1.9567812085151672)
                {
                    if (progress <= 0.1209581308066845)
                    {
                        if (powerups <= 21.986719131469727)
                        {
                            if (has_life_lifter <= 0.9996774792671204)
                            {
                                return 0.6638297872340425;
                            }
                            return 0.5273347547974414;
                        }
                        if (powerups <= 44.93964767456055)
                        {
                            return 0.4687229035055122;
                        }
                        return 0.3086037185563252;
                    }
                    if (powerups <= 15.976915836334229)
                    {
                        if (has_life_lifter <= 0.9988807141780853)
                        {
                            return 0.4856191341204965;
                        }
                        return 0.3241902538663554;
                    }
                    if (lives <= 1.003793179988861)
                    {
                        return 0.16932397959183673;
                    }
                    return 0.28538147932440305;
                }
                if (purchases_per_day <= 3.8872241973876953)
                {
                    if (progress <= 0.11999934166669846)
                    {
                        if (powerups <= 42.80542755126953)
                        {
                            return 0.7719178549498533;
                        }
                        return 0.5087170317389361;
                    }
                    if (powerups <= 29.92009449005127)
                    {
                        return 0.5743341404358353;
                    }
                    return 0.3617300131061599;
                }
                // Rates above 3.887. Powerups 29 or fewer give 0.8129 or 0.9207 depending on a
                // rate cut at 5.83; more powerups split on progress.
                if (powerups <= 29.995040893554688)
                {
                    if (purchases_per_day <= 5.8323376178741455)
                    {
                        return 0.8129000492368291;
                    }
                    return 0.9207263837960538;
                }
                if (progress <= 0.24206148833036423)
                {
                    return 0.7715265174430329;
                }
                return 0.5698653198653199;
            }
            // Acts as coins <= 679. With lives 4 or fewer and up to 33 days, the constants run
            // from 0.924 to 0.996.
            if (coins <= 679.9923095703125)
            {
                if (lives <= 4.999998331069946)
                {
                    if (days_from_purchase <= 33.5)
                    {
                        if (purchases_per_day <= 1.7475805878639221)
                        {
                            if (progress <= 0.008265026845037937)
                            {
                                return 0.9244479914870977;
                            }
                            return 0.9821873023435382;
                        }
                        // A rate above 1.7476. Up to 2.41 gives 0.9903; above that gives 0.9962.
                        if (purchases_per_day <= 2.4102580547332764)
                        {
                            return 0.9903337414169372;
                        }
                        return 0.9961701269905261;
                    }
                    // Days 34 or more. Low active_days_perc splits on progress at 0.069. Otherwise
                    // progress up to 0.0999 returns 1 and higher returns 0.1048.
                    if (active_days_perc <= 0.9079367816448212)
                    {
                        if (progress <= 0.06896653026342392)
                        {
                            return 0.9532374100719424;
                        }
                        return 0.8225806451612904;
                    }
                    if (progress <= 0.09985367208719254)
                    {
                        return 1d;
                    }
                    return 0.10476190476190476;
                }
                // Lives 5 or more. A rate up to 2.73 splits on progress, then on days. A higher
                // rate splits on progress at 0.376, then on rate or coins.
                if (purchases_per_day <= 2.7324832677841187)
                {
                    if (progress <= 0.1392868608236313)
                    {
                        if (progress <= 0.008298898115754128)
                        {
                            return 0.6944444444444444;
                        }
                        return 0.9360985689140583;
                    }
                    if (days_from_purchase <= 15.5)
                    {
                        return 0.8783694937541091;
                    }
                    return 0.3548387096774194;
                }
                if (progress <= 0.37596991658210754)
                {
                    if (purchases_per_day <= 5.123074769973755)
                    {
                        return 0.9644773089749167;
                    }
                    return 0.9862048283100915;
                }
                if (coins <= 581.5)
                {
                    return 0.882051282051282;
                }
                return 0.9478054567022538;
            }
            // Coins 680 and above with a rate above 0.8435. Days 0 to 8 use coin cuts acting as
            // coins <= 1099, 876 and 1349, as well as 1149.
            if (days_from_purchase <= 8.5)
            {
                if (coins <= 1099.0008544921875)
                {
                    if (coins <= 876.9815368652344)
                    {
                        if (purchases_per_day <= 1.7262510657310486)
                        {
                            return 0.8358641869988057;
                        }
                        return 0.9404483486395528;
                    }
                    if (purchases_per_day <= 1.4581046104431152)
                    {
                        return 0.6122935196950444;
                    }
                    return 0.8062730627306273;
                }
                if (coins <= 1349.9895629882812)
                {
                    // Coins 1100 to 1149 give 0.9941, the largest constant below 1 in the tree.
                    // Coins 1150 to 1349 give 0.9730.
                    if (coins <= 1149.9964599609375)
                    {
                        return 0.9941402487859772;
                    }
                    return 0.9730023376024759;
                }
                if (days_from_purchase <= 2.5)
                {
                    return 0.895272783632982;
                }
                return 0.7083832335329341;
            }
            // Days 9 or more. Progress at most 0.1334 splits on active_days_perc, then on days.
            if (progress <= 0.13341403752565384)
            {
                if (active_days_perc <= 0.8951490819454193)
                {
                    if (days_from_purchase <= 69.5)
                    {
                        return 0.8301886792452831;
                    }
                    return 0.44776119402985076;
                }
                if (days_from_purchase <= 16.5)
                {
                    return 0.65;
                }
                return 0.28095238095238095;
            }
            // Higher progress. Days up to 27 split on coins at 1633. Later days split on
            // active_days_perc at 0.879, giving 0.2162 or 0.0220.
            if (days_from_purchase <= 27.5)
            {
                if (coins <= 1633d)
                {
                    return 0.44126074498567336;
                }
                return 0.11598746081504702;
            }
            if (active_days_perc <= 0.8793650567531586)
            {
                return 0.21621621621621623;
            }
            return 0.022044088176352707;
        }
    }
}
