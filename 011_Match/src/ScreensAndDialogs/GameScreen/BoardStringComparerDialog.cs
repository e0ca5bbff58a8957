/*
 * Dialog that shows a model string and a board string side by side, each reordered by
 * BoardStringComparer.SortedStrings so the two can be read line against line.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.GameScreen

{
    public class BoardStringComparerDialog : AsyncDialog
    {
        private readonly string modelString;
        private readonly string boardString;

        public BoardStringComparerDialog(string modelString, string boardString) : base(
            "Testing/BoardStringComparer", "Show")
        {
            // Both strings are stored before StartLoading is called, because InitializeTask reads
            // them.
            this.boardString = boardString;
            this.modelString = modelString;
            StartLoading();
        }

        protected override IEnumerator<object> InitializeTask()
        {
            // Unlike IsEqual, no blockList filtering is done here, so lines IsEqual would ignore
            // still appear.
            var modelStringSortedStrings =
                string.Join('\n', BoardStringComparer.SortedStrings(modelString.Split('\n')));

            var boardStringSortedStrings =
                string.Join('\n', BoardStringComparer.SortedStrings(boardString.Split('\n')));
            
            Root.Find<SimpleText>("LeftText").Text = "Model string \n" + modelStringSortedStrings;
            Root.Find<SimpleText>("RightText").Text = "Board string \n" + boardStringSortedStrings;
            // CloseButton closes the dialog, and the task ends at once through yield break.
            Root["CloseButton"].Clicked += Close;
            yield break;
        }
    }
}
