/*
 * Produces a score between 0 and 1 for a player by running five inputs through a fixed tree of
 * nested threshold tests: gold, the total of all power-up counts, lives, the share of active days
 * and progress through the available cities. The GameProgress overload gathers those inputs
 * through PowerUps and Utility and hands them to the numeric overload. The numeric overload
 * compares them against constants and returns the constant at the leaf it reaches. A static switch
 * lets callers bypass both steps and get a preset value instead; apart from those two fields,
 * nothing is kept between calls.
 */
namespace Match.Analytics.Models
{
  using System;
  using System.Linq;


  /// <summary>
  /// Every member is static, so the simulation fields are shared by all callers in the process, and
  /// setting them affects every later estimation until they are reset.
  /// </summary>
  public static class ConversionModel
  {
    /// <summary>
    /// When true, the GameProgress overload returns SimulatedEstimation before reading progress, so
    /// PowerUps, Utility and The.Config are not touched.
    /// </summary>
    public static bool ShouldSimulateEstimation;
    /// <summary>
    /// Returned unchanged while ShouldSimulateEstimation is true; nothing clamps it, so it may fall
    /// outside the 0 to 1 range that the tree's leaves keep.
    /// </summary>
    public static double SimulatedEstimation;

    /// <summary>
    /// Maps GameProgress to the five tree inputs: Gold as coins, the sum of PowerUps.GetCount over
    /// every PowerUpType value, Lives, active days over 28 from Utility.GetActiveDaysPerc, and the
    /// current city's 1-based position over the city count from Utility.GetProgress.
    /// </summary>
    public static double GetEstimation(GameProgress progress, System.DateTime now)
    {
      if (ShouldSimulateEstimation)
      {
        return SimulatedEstimation;
      }

      // Enumerable.Sum over ints runs checked, so a power-up total beyond int.MaxValue throws
      // OverflowException instead of wrapping.
      return ConversionModel.GetEstimation(
        progress.Gold,
        Enum.GetValues(typeof(PowerUpType)).OfType<PowerUpType>().Select(t => PowerUps.GetCount(t, progress)).Sum(),
        progress.Lives,
        Utility.GetActiveDaysPerc(progress),
        Utility.GetProgress(progress));
    }

    /// <summary>
    /// Each test sends a value into its block when it is at most the threshold, otherwise past the
    /// block. Because coins, powerups and lives are ints, fractional thresholds act as integer
    /// cuts: coins &lt;= 148.5 takes 148 and sends 149 on. A NaN progress or active-days value
    /// fails every test on that input and so always takes the second path. Every leaf is a constant
    /// from 0.0 to 1.0.
    /// </summary>
    public static double GetEstimation(int coins, int powerups, int lives, double active_days_perc, double progress)
    {
      // Root split on progress; a larger value skips this whole block and continues at the coins
      // test after it.
      if (progress <= 0.015503642614930868)
      {
        // Progress above this bound but still within the root bound falls to the last return of
        // this block and gets 1.0 whatever the other inputs are.
        if (progress <= 0.007863220758736134)
        {
          // Example: progress 0.005 passes this and both outer tests, so the result is 1.0 without
          // looking at coins, powerups, lives or active days.
          if (progress <= 0.0077518613543361425)
          {
            return 1.0;
          }

          if (progress <= 0.007759295869618654)
          {
            // With the fraction from Utility (days over 28), 27 days gives about 0.964 and takes
            // this branch, while 28 of 28 gives 1.0 and goes to the progress test below.
            if (active_days_perc <= 0.9818359315395355)
            {
              if (progress <= 0.007752086967229843)
              {
                // Example, with progress inside this band: coins 100, active_days_perc 0.5 and
                // lives 3 pass coins <= 148.5, active days <= 0.8357 and lives <= 3.5, returning
                // about 0.0074.
                if (coins <= 148.5)
                {
                  if (active_days_perc <= 0.8357078731060028)
                  {
                    if (lives <= 3.5)
                    {
                      return 0.007396827016273019;
                    }

                    return 0.06578947368421052;
                  }

                  // Reached only with active days above 0.8357; coins up to 95 and coins of 96 to
                  // 148 get different leaves.
                  if (coins <= 95.5)
                  {
                    return 0.02498048399687744;
                  }

                  return 0.007506255212677231;
                }

                // Keeps 0 to 4 lives; 5 or more are split again on powerups, 19 or fewer against
                // 20 or more.
                if (lives <= 4.5)
                {
                  if (coins <= 350.5)
                  {
                    return 0.003984559830656207;
                  }

                  return 0.001597444089456869;
                }

                if (powerups <= 19.5)
                {
                  return 0.07317073170731707;
                }

                return 0.0;
              }
              else
              {
                return 1.0;
              }
            }

            if (progress <= 0.007756838575005531)
            {
              // A fractional cut on an int: 11 or fewer power-ups take this branch, and 12 or more
              // go to the next progress test.
              if (powerups <= 11.03467845916748)
              {
                if (progress <= 0.007752315141260624)
                {
                  if (coins <= 110.5)
                  {
                    return 0.03463203463203463;
                  }

                  return 0.013154212146655471;
                }

                return 1.0;
              }

              if (progress <= 0.007753830868750811)
              {
                if (powerups <= 23.987738609313965)
                {
                  return 0.10555462325893607;
                }

                return 0.018367961457392352;
              }

              return 1.0;
            }

            return 1.0;
          }

          // Above the narrow band tested in the previous block, progress up to this bound returns
          // 1.0 directly.
          if (progress <= 0.007809930248185992)
          {
            return 1.0;
          }

          // Lies between 27/28 and 28/28, so up to 27 active days take this branch and a full 28
          // go to the test below.
          if (active_days_perc <= 0.9667016267776489)
          {
            if (progress <= 0.007812869735062122)
            {
              if (progress <= 0.007812000112608075)
              {
                return 1.0;
              }

              // Keeps 0 to 3 lives; 4 or more return about 0.131.
              if (lives <= 3.3010817766189575)
              {
                return 0.019515188708192698;
              }

              return 0.1308411214953271;
            }

            return 1.0;
          }

          if (progress <= 0.007815559394657612)
          {
            // Means 4 or fewer coins; then powerups up to 3 against 4 or more pick between the two
            // leaves.
            if (coins <= 4.5)
            {
              if (powerups <= 3.5)
              {
                return 0.022068095838587643;
              }

              return 0.16279069767441862;
            }

            if (coins <= 410.5)
            {
              return 0.15589114362120496;
            }

            return 0.06931216931216931;
          }

          return 1.0;
        }

        return 1.0;
      }

      // Progress is above the root bound from here on; coins up to 149 enter this block, and 150
      // or more go to the lives test much further down.
      if (coins <= 149.99642944335938)
      {
        // Splits at most 27 of 28 active days from a full 28, whose branch starts at the progress
        // test after this block.
        if (active_days_perc <= 0.9972604513168335)
        {
          // Keeps lives 0 or 1; 2 or more continue at the progress test after this block.
          if (lives <= 1.0000419616699219)
          {
            if (progress <= 0.06976175308227539)
            {
              if (progress <= 0.015625095926225185)
              {
                if (progress <= 0.015504100825637579)
                {
                  if (active_days_perc <= 0.11531942710280418)
                  {
                    if (active_days_perc <= 0.11445217952132225)
                    {
                      return 0.005063291139240506;
                    }

                    return 0.1;
                  }

                  // Means no lives left, which gets about 0.0021 against about 0.00084 for one
                  // life.
                  if (lives <= 0.5)
                  {
                    return 0.002095105072693797;
                  }

                  return 0.0008448086508405846;
                }
                else
                {
                  if (progress <= 0.015624848194420338)
                  {
                    return 1.0;
                  }

                  if (powerups <= 27.5)
                  {
                    return 0.005420578840383312;
                  }

                  return 0.0005931198102016608;
                }
              }

              if (progress <= 0.02325466275215149)
              {
                return 1.0;
              }

              if (progress <= 0.023437845520675182)
              {
                if (progress <= 0.023255971260368824)
                {
                  return 0.0012294623896278083;
                }

                return 0.07192982456140351;
              }

              if (progress <= 0.031006932258605957)
              {
                return 1.0;
              }

              return 0.3427386034981407;
            }

            // Progress above 0.0698 with lives 0 or 1 and fewer than 28 active days; active days
            // at or below 0.8393, which is up to 23 of 28, take this branch.
            if (active_days_perc <= 0.8393065333366394)
            {
              if (progress <= 0.10076102241873741)
              {
                if (progress <= 0.093751210719347)
                {
                  if (progress <= 0.0930175893008709)
                  {
                    return 0.21798621265928556;
                  }

                  return 0.015610927649354548;
                }

                return 1.0;
              }

              if (progress <= 0.2555760443210602)
              {
                if (progress <= 0.250004842877388)
                {
                  return 0.09859437080564923;
                }

                return 1.0;
              }

              // Means at most 2 of 28 days, since 2/28 is about 0.071 and 3/28 about 0.107.
              if (active_days_perc <= 0.07688487321138382)
              {
                return 0.5309734513274337;
              }

              return 0.03216963186751706;
            }

            if (lives <= 0.999628484249115)
            {
              if (lives <= 0.0007134335464797914)
              {
                if (powerups <= 8.991747379302979)
                {
                  return 0.26305664007242685;
                }

                return 0.15780535597648596;
              }

              return 1.0;
            }
            else
            {
              if (progress <= 0.12502074986696243)
              {
                if (powerups <= 8.981247901916504)
                {
                  return 0.13032324268855824;
                }

                return 0.0606358893591889;
              }

              if (progress <= 0.13175306469202042)
              {
                return 1.0;
              }

              return 0.16927993608309197;
            }
          }

          if (progress <= 0.0156252384185791)
          {
            if (progress <= 0.015504145063459873)
            {
              // Together with coins <= 8.5 this singles out exactly 9 coins, whose leaf splits on
              // lives at 2 against 3 or more.
              if (coins <= 9.5)
              {
                if (coins <= 8.5)
                {
                  if (lives <= 2.5)
                  {
                    return 0.0;
                  }

                  return 0.01927710843373494;
                }

                if (lives <= 2.5)
                {
                  return 0.0;
                }

                return 0.25;
              }

              // Below 1/28 (about 0.036), so only zero active days reach the 0.0625 leaf.
              if (active_days_perc <= 0.00749261025339365)
              {
                return 0.0625;
              }

              if (coins <= 42.5)
              {
                return 0.006435643564356435;
              }

              return 0.0020898641588296763;
            }

            if (progress <= 0.015624849125742912)
            {
              return 1.0;
            }

            if (lives <= 3.5)
            {
              if (powerups <= 2.5)
              {
                return 0.026004728132387706;
              }

              return 0.009177550300035298;
            }

            if (coins <= 72.0)
            {
              return 0.25;
            }

            return 0.0;
          }

          if (progress <= 0.023254393599927425)
          {
            return 1.0;
          }

          // Lives here are at least 2, so this keeps 2 or 3. Example: lives 2 and coins 20 pass
          // this, coins <= 20.98 and lives <= 2.0002, returning about 0.554; lives 3 with the same
          // coins returns about 0.848.
          if (lives <= 3.000263214111328)
          {
            if (coins <= 20.980144500732422)
            {
              if (lives <= 2.0001879930496216)
              {
                return 0.5543964232488823;
              }

              return 0.847875056314762;
            }

            if (lives <= 1.999839186668396)
            {
              return 1.0;
            }

            return 0.38077698022919026;
          }

          if (progress <= 0.023257633671164513)
          {
            return 0.0;
          }

          if (lives <= 3.999490261077881)
          {
            return 1.0;
          }

          return 0.9256962576153177;
        }

        // Reached with a full 28 of 28 active days, coins up to 149 and progress above the root
        // bound.
        if (progress <= 0.015625109896063805)
        {
          if (progress <= 0.015504369512200356)
          {
            if (lives <= 3.5)
            {
              if (powerups <= 0.5)
              {
                if (lives <= 0.5)
                {
                  if (coins <= 60.5)
                  {
                    return 0.018867924528301886;
                  }

                  return 0.12121212121212122;
                }

                return 0.0;
              }

              if (lives <= 1.5)
              {
                if (powerups <= 8.5)
                {
                  return 0.0016286644951140066;
                }

                return 0.005555555555555556;
              }

              if (coins <= 45.5)
              {
                return 0.027649769585253458;
              }

              return 0.006329113924050633;
            }

            return 0.18181818181818182;
          }

          if (progress <= 0.01562492037191987)
          {
            return 1.0;
          }

          if (coins <= 95.5)
          {
            if (lives <= 1.5)
            {
              if (powerups <= 7.5)
              {
                return 0.021164021164021163;
              }

              return 0.002004008016032064;
            }

            if (powerups <= 40.5)
            {
              return 0.03571428571428571;
            }

            return 0.18181818181818182;
          }

          // Coins above 95 but at most 96.5 means exactly 96 coins, which returns 0.5.
          if (coins <= 96.5)
          {
            return 0.5;
          }

          if (powerups <= 11.5)
          {
            return 0.008875739644970414;
          }

          return 0.04739336492890995;
        }

        if (progress <= 0.023255547508597374)
        {
          return 1.0;
        }

        // Past the 1.0 band just above, lives 0 or 1 take this branch, and 2 or more go to the
        // progress test further down.
        if (lives <= 1.0000070333480835)
        {
          if (progress <= 0.02343854121863842)
          {
            if (progress <= 0.023257230408489704)
            {
              if (coins <= 1.5)
              {
                return 0.043478260869565216;
              }

              return 0.003117692907248636;
            }

            if (progress <= 0.023437182419002056)
            {
              return 1.0;
            }

            return 0.003669724770642202;
          }

          if (progress <= 0.031007622368633747)
          {
            return 1.0;
          }

          if (progress <= 0.03125021047890186)
          {
            return 0.11485367200441744;
          }

          return 0.64174288400718;
        }

        if (progress <= 0.02343842014670372)
        {
          if (progress <= 0.02325786743313074)
          {
            if (powerups <= 9.5)
            {
              return 0.0;
            }

            return 0.015748031496062992;
          }

          if (progress <= 0.02343725971877575)
          {
            return 1.0;
          }

          return 0.008264462809917356;
        }

        // Lives are at least 2 here, so 2 or 3 take this branch; 4 or more fall to the last tests
        // of the coins block.
        if (lives <= 3.0003384351730347)
        {
          if (lives <= 1.9998095035552979)
          {
            return 1.0;
          }

          return 0.8459181171855847;
        }

        if (lives <= 3.9999613761901855)
        {
          return 1.0;
        }

        return 0.9913686806411838;
      }

      // From here coins are at least 150; lives up to 3 enter this block, and 4 or more go to the
      // tests at the end.
      if (lives <= 3.000592827796936)
      {
        if (progress <= 0.031007086858153343)
        {
          if (progress <= 0.015625213272869587)
          {
            if (progress <= 0.015504119917750359)
            {
              if (active_days_perc <= 0.9992389678955078)
              {
                // Together with coins <= 227.5 this isolates exactly 228 coins, which returns
                // about 0.0147 instead of about 0.00083.
                if (coins <= 228.5)
                {
                  if (coins <= 227.5)
                  {
                    return 0.0008272438990762443;
                  }

                  return 0.014705882352941176;
                }

                if (active_days_perc <= 0.992258220911026)
                {
                  return 0.00015348408881612607;
                }

                return 0.0018248175182481751;
              }

              if (lives <= 2.5)
              {
                // Splits coins of 150 to 6642 from 6643 or more, for lives up to 2 with a full 28
                // active days.
                if (coins <= 6642.5)
                {
                  return 0.001792573623559539;
                }

                return 0.014084507042253521;
              }

              if (powerups <= 39.5)
              {
                return 0.0024813895781637717;
              }

              return 0.10071942446043165;
            }

            if (progress <= 0.015624878462404013)
            {
              return 1.0;
            }

            if (active_days_perc <= 0.9992342889308929)
            {
              if (active_days_perc <= 0.11747689545154572)
              {
                return 0.008928571428571428;
              }

              return 0.0012257212898359419;
            }

            if (coins <= 1129.0)
            {
              return 0.00468384074941452;
            }

            return 0.01699029126213592;
          }

          if (progress <= 0.02325557917356491)
          {
            return 1.0;
          }

          if (progress <= 0.02344051841646433)
          {
            if (progress <= 0.02325607743114233)
            {
              if (coins <= 7782.5)
              {
                return 0.0002625878027965601;
              }

              return 0.0026560424966799467;
            }

            if (progress <= 0.02343725599348545)
            {
              return 1.0;
            }

            return 0.00046182266009852215;
          }

          return 1.0;
        }

        // Progress above 0.031 with coins at least 150 and lives up to 3; fewer than 28 active
        // days take this branch.
        if (active_days_perc <= 0.9986438155174255)
        {
          if (progress <= 0.06976233050227165)
          {
            if (progress <= 0.0625072717666626)
            {
              if (lives <= 1.0008942484855652)
              {
                if (lives <= 0.999880462884903)
                {
                  return 0.08640210430009149;
                }

                return 0.012083667928568697;
              }

              if (lives <= 1.9987223148345947)
              {
                return 1.0;
              }

              return 0.1276595744680851;
            }

            return 1.0;
          }

          if (lives <= 1.0001074075698853)
          {
            if (lives <= 0.9997705817222595)
            {
              // Keeps only 0 lives, since lives is an int.
              if (lives <= 5.627062273561023e-05)
              {
                return 0.009194755236553843;
              }

              return 1.0;
            }

            if (progress <= 0.10064829140901566)
            {
              return 0.007465024013363959;
            }

            return 0.002569425106953902;
          }

          if (lives <= 1.9999909400939941)
          {
            return 1.0;
          }

          // Lives are at least 2 here, so this bound keeps exactly 2 lives, and 3 goes to the last
          // leaf of this block.
          if (lives <= 2.0007083415985107)
          {
            return 0.0090465872156013;
          }

          return 0.06861753583677777;
        }

        if (lives <= 1.0004979968070984)
        {
          if (lives <= 0.9990689754486084)
          {
            // Only 0 lives pass, since lives is an int; powerups up to 33 return about 0.115, and
            // 34 or more about 0.022.
            if (lives <= 1.1446835742390249E-05)
            {
              if (powerups <= 33.93523406982422)
              {
                return 0.11544098629192172;
              }

              return 0.022024678253947196;
            }

            return 1.0;
          }

          if (active_days_perc <= 0.9999979436397552)
          {
            return 0.8947368421052632;
          }

          if (powerups <= 16.6947603225708)
          {
            return 0.0643653362099964;
          }

          return 0.018636171113934775;
        }

        if (lives <= 1.9996702671051025)
        {
          return 1.0;
        }

        // Lives are at least 2 here, so this bound keeps exactly 2; powerups up to 10 against 11
        // or more pick the leaf.
        if (lives <= 2.000011444091797)
        {
          if (powerups <= 10.974645614624023)
          {
            return 0.18975069252077562;
          }

          return 0.05664849490400569;
        }

        if (lives <= 2.9998116493225098)
        {
          return 1.0;
        }

        // Exactly 3 lives, with coins at least 150, a full 28 active days and progress above
        // 0.031, end here.
        return 0.23710273466371026;
      }

      if (lives <= 3.9999934434890747)
      {
        return 1.0;
      }

      // Lives are 4 or more from here; fewer than 28 active days take this branch.
      if (active_days_perc <= 0.9973727166652679)
      {
        // Keeps exactly 4 lives; 5 or more go to the coins test after this block.
        if (lives <= 4.9995152950286865)
        {
          if (lives <= 4.0000224113464355)
          {
            if (coins <= 343.5)
            {
              if (progress <= 0.054046498611569405)
              {
                return 0.43564356435643564;
              }

              return 0.21725239616613418;
            }

            if (progress <= 0.03767244704067707)
            {
              return 0.22900763358778625;
            }

            return 0.03302961275626424;
          }

          return 1.0;
        }

        // Five or more lives: coins of 150 to 505 take this branch, and 506 or more go to the
        // powerups test.
        if (coins <= 505.4196319580078)
        {
          if (progress <= 0.07722210139036179)
          {
            if (progress <= 0.015647437423467636)
            {
              return 0.03125;
            }

            return 0.6325459317585301;
          }

          if (powerups <= 39.05790901184082)
          {
            return 0.19220779220779222;
          }

          return 0.5217391304347826;
        }

        if (powerups <= 12.908151626586914)
        {
          if (coins <= 5273.5)
          {
            return 0.06707317073170732;
          }

          return 0.47619047619047616;
        }

        if (powerups <= 79.98735809326172)
        {
          return 0.06896551724137931;
        }

        return 0.014947683109118086;
      }

      // A full 28 active days from here; this bound keeps exactly 4 lives, while 5 or more go to
      // the progress test further down.
      if (lives <= 4.000137567520142)
      {
        // Means 42 or fewer power-ups; of these, progress at most 0.0157 returns 0.0, up to 0.605
        // about 0.692, and above that about 0.176.
        if (powerups <= 42.5)
        {
          if (progress <= 0.0156865157186985)
          {
            return 0.0;
          }

          if (progress <= 0.6050539314746857)
          {
            return 0.6915887850467289;
          }

          return 0.17647058823529413;
        }

        if (coins <= 3026.0)
        {
          if (progress <= 0.09312179684638977)
          {
            return 0.07692307692307693;
          }

          return 0.3333333333333333;
        }

        if (progress <= 0.1283871829509735)
        {
          return 0.0;
        }

        return 0.08695652173913043;
      }

      // Five or more lives with a full 28 days and coins at least 150; progress just above the
      // root bound is split into narrow bands here.
      if (progress <= 0.015627196058630943)
      {
        if (progress <= 0.015517059713602066)
        {
          return 0.0;
        }

        if (progress <= 0.015622163191437721)
        {
          return 1.0;
        }

        return 0.09090909090909091;
      }

      // Example: powerups 40, lives 5 and progress 0.5 pass this test, fail lives <= 4.9996 and
      // return about 0.933; with 46 power-ups they would return about 0.532.
      if (powerups <= 45.8695125579834)
      {
        if (lives <= 4.999605178833008)
        {
          return 1.0;
        }

        return 0.9334073251942286;
      }

      if (lives <= 4.998614311218262)
      {
        return 1.0;
      }

      return 0.531578947368421;
    }
  }
}
