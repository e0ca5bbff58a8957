/*
 * Draws bingo ball numbers so that streaks of hits and misses against the player's board stay
 * bounded, and also defines the final crossfade dialog and a chest animation that flies along a
 * spline. The dispenser splits the still-undrawn number range into board and non-board numbers at
 * construction. Each draw removes the number from its list and from the undrawn pool, and updates
 * the streak counters kept in the shared progress object, so streaks carry across dispenser
 * instances.
 */
using Lime;
using System;
using System.Collections.Generic;
using System.Linq;
using TravelMatch.Types.Components;

namespace Match
{
    internal class BingoBallsDispenser
    {
        private readonly List<int> winningNumbers;
        private readonly List<int> losingNumbers;
        private readonly List<int> unusedNumbers;
        private readonly int winThreshold;
        private readonly int loseThreshold;
        private readonly Bingo.BingoProgress progress;

        public BingoBallsDispenser(int winThreshold, int loseThreshold, int minBallNumber, int maxBallNumber, Bingo.BingoProgress progress)
        {
            this.winThreshold = winThreshold;
            this.loseThreshold = loseThreshold;
            this.progress = progress;
            // Math.Max keeps the count from going negative when maxBallNumber is below
            // minBallNumber, giving an empty range instead of an exception; for example, 1 to 75
            // gives a count of 75.
            IEnumerable<int> allNumbers = Enumerable.Range(minBallNumber, Math.Max(0, maxBallNumber - minBallNumber + 1));
            // Balls already collected or still pending are excluded so a number is never drawn
            // twice across sessions.
            unusedNumbers = allNumbers.Except(progress.BallsCollected).Except(progress.PendingBalls).ToList();
            var boardNumbers = new List<int>();
            foreach (var n in progress.BingoBoard.Board)
                boardNumbers.AddOnce(n);
            // Every unused number lands in exactly one of these two lists, which Next relies on
            // when it classifies a uniformly drawn ball.
            winningNumbers = unusedNumbers.Where(b => boardNumbers.Contains(b)).ToList();
            losingNumbers = unusedNumbers.Where(b => !boardNumbers.Contains(b)).ToList();
        }

        public bool IsEmpty => unusedNumbers.Count == 0;

        public int NextWinBall()
        {
            int result = winningNumbers.Random();
            OnNextWinBall(result);
            return result;
        }

        private void OnNextWinBall(int number)
        {
            progress.LoseBallsCountInRow = 0;
            progress.WinBallsCountInRow++;
            winningNumbers.Remove(number);
            unusedNumbers.Remove(number);
        }

        private void OnNextLooseBall(int number)
        {
            progress.WinBallsCountInRow = 0;
            progress.LoseBallsCountInRow++;
            losingNumbers.Remove(number);
            unusedNumbers.Remove(number);
        }

        public int NextLoseBall()
        {
            int result = losingNumbers.Random();
            OnNextLooseBall(result);
            return result;
        }

        public int Next()
        {
            // A forced miss happens once the hit streak reaches winThreshold or no hits remain.
            // For example, with winThreshold 3 and WinBallsCountInRow 3, a losing ball is drawn,
            // which resets the hit streak to 0 and sets the miss streak to 1.
            if ((progress.WinBallsCountInRow >= winThreshold || winningNumbers.Count == 0) && losingNumbers.Count > 0)
                return NextLoseBall();

            if ((progress.LoseBallsCountInRow >= loseThreshold || losingNumbers.Count == 0) && winningNumbers.Count > 0)
                return NextWinBall();

            // With neither streak at its limit, any undrawn number is equally likely, and the
            // streak counters follow whichever list it came from.
            int b = unusedNumbers.Random();

            if (winningNumbers.Contains(b))
                OnNextWinBall(b);
            else if (losingNumbers.Contains(b))
                OnNextLooseBall(b);

            return b;
        }
    }

    public class BingoCrossfade : Dialog
    {
        public BingoCrossfade() : base("Shell/Events/Bingo/FinalCrossfade", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None) { }
    }

    public class ChestFlyAnimation
    {
        private readonly Widget chest;
        private readonly Widget target;
        private readonly Widget start;
        private readonly string animation;

        public ChestFlyAnimation(Widget chest, string animation, Widget start, Widget target)
        {
            this.chest = chest;
            this.animation = animation;
            this.target = target;
            this.start = start;
        }

        public IEnumerator<object> Run()
        {
            // The homing component must know its start and target before the animation runs, since
            // the animation moves the chest along this spline.
            var splineHomingCmp = chest.Find<Spline>("Spline").Components.GetOrAdd<SplineHomingComponent>();
            splineHomingCmp.StartingPosition = start;
            splineHomingCmp.Target = target;
            yield return chest.RunAnimation(animation);
        }
    }
}
