/*
 * A testing dialog for editing the RaveID one character at a time and for viewing the config's
 * segment filters and AB tests. The constructor clones templates into 16 hex value buttons, 32
 * position buttons and one button per category. It then builds info widgets from the QA statements
 * and shows them in a list view filtered by search text and category. Choosing a value writes the
 * new id to the social database and application data, then reloads all configs. When the reload
 * ends, the info list is rebuilt and the value buttons are re-enabled on the main thread.
 * currentNumber and currentCategory hold the selections that the click handlers read and update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match
{
    public class RaveIDSelectorDialog : Dialog
    {
        private enum Category
        {
            All = 0,
            ABTest = 1,
            Filter = 2
        }
        
        private readonly RichText raveIdText;
        private readonly List<Widget> valueButtons;
        private readonly List<Widget> numberButtons;
        private readonly Dictionary<Category, Widget> categoryButtons;
        private readonly List<(Category Category, Widget Widget)> allABTestsItems;
        private readonly ListView scrollView;
        private readonly Editor editor;
        private readonly Widget infoTemplate;
        private bool buttonsHidden;
        private int currentNumber;
        private Category currentCategory;

        public RaveIDSelectorDialog() : base("testing/RaveIDSelector")
        {
            // The dialog starts with the buttons hidden, and buttonsHidden must match this so that
            // ToggleButtons plays the opposite animation.
            Root.RunAnimation("ButtonsHidden");
            buttonsHidden = true;

            raveIdText = Root.Find<RichText>("RaveID");
            raveIdText.Text = Toolbox.GetRaveID();

            valueButtons = new List<Widget>();
            numberButtons = new List<Widget>();

            categoryButtons = new Dictionary<Category, Widget>();

            var valueButtonTemplate = Root["ValueButtonsGroup/ValueButtonTemplate"];
            var numberButtonTemplate = Root["NumberButtonsGroup/NumberButtonTemplate"];
            var categoryButtonTemplate = Root["CategoriesGroup/CategoryTemplate"];

            infoTemplate = Root["InfoGroup/InfoTemplate"];
            
            // The templates are taken out of the scene so that only their clones appear, and they
            // stay available for cloning later.
            valueButtonTemplate.Unlink();
            numberButtonTemplate.Unlink();
            categoryButtonTemplate.Unlink();
            
            infoTemplate.Unlink();
            
            for (var i = 0; i < 16; i++)
            {
                // The "x" format gives a lowercase hex digit, for example 10 becomes "a";
                // AnimateValueButtons compares against the same format.
                var value = i.ToString("x");

                var valueButton = valueButtonTemplate.Clone().AsWidget;
                valueButton.Find<SimpleText>("Text").Text = value;
                // With no position given, ChangeRaveId uses whichever position is selected at the
                // time of the click.
                valueButton.AsWidget.Clicked += () => ChangeRaveId(value);

                valueButtons.Add(valueButton);
                Root["ValueButtonsGroup"].AddNode(valueButton);
            }

            AnimateValueButtons();

            // Each position indexes one character of the id, so HighlightIdSymbol and
            // AnimateValueButtons expect an id at least 32 characters long.
            for (var i = 0; i < 32; i++)
            {
                // This copy gives each closure its own position; capturing i directly would share
                // one variable across all the handlers.
                var number = i;

                var numberButton = numberButtonTemplate.Clone().AsWidget;
                numberButton.Find<SimpleText>("Text").Text = number.ToString();
                numberButton.Clicked += () =>
                {
                    numberButton["TextGroup"].RunAnimation("Chosen");

                    // The previous button is reset only when the selection changes, so clicking
                    // the current button just replays Chosen.
                    if (currentNumber != number)
                    {
                        numberButtons[currentNumber]["TextGroup"].RunAnimation("Def");
                        currentNumber = number;
                    }

                    raveIdText.Text = HighlightIdSymbol();
                    AnimateValueButtons();
                };

                numberButtons.Add(numberButton);
                Root["NumberButtonsGroup"].AddNode(numberButton);
            }

            // Running the handler for position 0 highlights it and puts the tagged id text in
            // place before the user clicks anything.
            numberButtons[currentNumber].Clicked?.Invoke();

            foreach (var category in Enum.GetValues<Category>())
            {
                var categoryButton = categoryButtonTemplate.Clone().AsWidget;
                categoryButton.Find<SimpleText>("Text").Text = category.ToString();

                categoryButton.Clicked += () =>
                {
                    categoryButton["TextGroup"].RunAnimation("Chosen");

                    if (currentCategory != category)
                    {
                        categoryButtons[currentCategory]["TextGroup"].RunAnimation("Def");
                        currentCategory = category;
                    }
                    FillScrollViewWithFilters();
                };

                categoryButtons.Add(category, categoryButton);
                Root["CategoriesGroup"].AddNode(categoryButton);
            }

            // Set explicitly even though All is the default value. The category handlers look up
            // currentCategory in categoryButtons, so it must always be a key there.
            currentCategory = Category.All;
            categoryButtons[Category.All]["TextGroup"].RunAnimation("Chosen");
            
            allABTestsItems = new List<(Category Category, Widget Widget)>();
            // The list view must exist, and allABTestsItems and editor must be set, before
            // RefreshInfo runs, because it reads all three.
            scrollView = new ListView(Root.Find<Frame>("InfoGroup"), ScrollDirection.Vertical, false);
            
            // The search text is cleared before it is wrapped in an editor. An empty search string
            // is contained in every text, so the filter starts by showing all items.
            Root["SearchFilter"].Text = "";
            editor = EditorHelper.Create(Root["SearchFilter"] as SimpleText);
            
            RefreshInfo();

            Root.Find<Button>("BtnClose").Clicked += Close;
            Root.Find<Button>("BtnToggle").Clicked += ToggleButtons;
            Root.Find<Button>("BtnSearch").Clicked += FillScrollViewWithFilters;
        }

        private void RefreshInfo()
        {
            // The old widgets are disposed before the rebuild so that repeated reloads do not
            // leave stale nodes behind.
            foreach (var (_, node) in allABTestsItems)
            {
                node.UnlinkAndDispose();
            }
            allABTestsItems.Clear();

            allABTestsItems.AddRange(ProcessStatements(The.Config, The.Config.QAData.Value.ParsedRootStatements, 0));

            // Refilling the list resets the scroll, so the position is saved and restored to keep
            // the view in place after a reload.
            var position = scrollView.ScrollPosition;
            
            FillScrollViewWithFilters();
            
            scrollView.ScrollPosition = position;
        }

        /// <summary>
        /// A lazy, depth-first walk. Every block statement is descended, but only segment filter
        /// blocks produce a widget, and each is yielded before its children. Nesting shows as
        /// leading dots: an AB test inside one filter block reads ".Name |Group| 3-5 {x}".
        /// </summary>
        private IEnumerable<(Category Category, Widget Widget)> ProcessStatements(Config config, IEnumerable<ConfigParser.Statement> statements, int depth)
        {
            foreach (var block in statements.OfType<ConfigParser.BlockStatement>())
            {
                if (block is GameConfig.BlockStatements.SegmentFilterBlockStatement filterBlock)
                {
                    var category = Category.All;
                    var widget = infoTemplate.Clone().AsWidget;
                    
                    if (filterBlock is GameConfig.BlockStatements.ABTestBlockStatement abtestFilter)
                    {
                        category = Category.ABTest;
                        widget.Find<SimpleText>("Text").Text = $"{new string('.', depth)}{abtestFilter.TestName} |{abtestFilter.GroupName}| {abtestFilter.From}-{abtestFilter.To} {{{string.Join(",", abtestFilter.Targeting)}}}";

                        widget.Find<Button>("SwitchButton").Clicked += () =>
                        {
                            // For every position from From to To inclusive, sets that character to
                            // the first Targeting entry. Each call starts its own config reload,
                            // and when From is greater than To nothing happens.
                            for (var i = abtestFilter.From; i <= abtestFilter.To; i++)
                            {
                                ChangeRaveId(abtestFilter.Targeting.ToArray()[0], i);
                            }
                        };
                    }
                    else
                    {
                        category = Category.Filter;
                        var description = filterBlock.ToDebugString();
                        widget.Find<SimpleText>("Text").Text = new string('.', depth) + description;
                    }
                    
                    // Shows Active or Inactive according to the QA data's map for this exact
                    // block.
                    widget["SwitchButton/TextGroup"].RunAnimation(config.QAData.Value.BlockStatementToActive[filterBlock] ? "Active" : "Inactive");
                    
                    yield return (category, widget);
                }

                foreach (var tuple in ProcessStatements(config, block.Statements, depth + 1))
                {
                    yield return tuple;
                }
            }
        }

        private void FillScrollViewWithFilters()
        {
            scrollView.Clear();
            
            // An item is kept if its displayed text contains the search text, ignoring case, and
            // its category matches; All keeps every category.
            scrollView.AddRange(allABTestsItems.Where(pair => pair.Widget.Find<SimpleText>("Text").Text.Contains(editor.Text.Text, StringComparison.InvariantCultureIgnoreCase) && (currentCategory == Category.All || pair.Category == currentCategory)).Select(pair => pair.Widget));
        }
        
        private void ActivateValueButtons(bool value)
        {
            foreach (var button in valueButtons)
            {
                button.Enabled = value;
            }
        }

        private void AnimateValueButtons()
        {
            // Strips the highlight tags to get back the plain id, for example "ab<c>c</c>d"
            // becomes "abcd".
            var rawRaveIdText = raveIdText.Text.Replace("<c>", "").Replace("</c>", "");

            var symbol = rawRaveIdText[currentNumber].ToString();

            for (var i = 0; i < valueButtons.Count; i++)
            {
                valueButtons[i]["TextGroup"].RunAnimation(i.ToString("x") == symbol ? "Chosen" : "Def");
            }
        }

        private string GetRaveIdAndReplaceChar(string value, int position)
        {
            // Rebuilds from the current id, for example "abcd" with value "f" at position 2 gives
            // "abfd".
            return Toolbox.GetRaveID().Remove(position, 1).Insert(position, value);
        }

        private string HighlightIdSymbol()
        {
            // The closing tag is inserted first so that currentNumber still points at the chosen
            // character. With "abcd" and currentNumber 1, the result is "a<c>b</c>cd".
            return Toolbox.GetRaveID().Insert(currentNumber + 1, "</c>").Insert(currentNumber, "<c>");
        }

        private void ToggleButtons()
        {
            Root.RunAnimation(buttonsHidden ? "ButtonsShown" : "ButtonsHidden");
            buttonsHidden = !buttonsHidden;
        }

        private void ChangeRaveId(string value, int position = -1)
        {
            if (position == -1)
            {
                position = currentNumber;
            }
            
            var newRaveId = GetRaveIdAndReplaceChar(value, position);
            raveIdText.Text = newRaveId;

            // The value buttons stay disabled until the reload continuation re-enables them, which
            // blocks overlapping changes from clicks.
            ActivateValueButtons(false);

            lock (The.SocialDatabase)
            {
                The.SocialDatabase.Me.RaveId = newRaveId;
                The.ApplicationData.FakeRaveId = newRaveId;
            }

            // The reload uses whatever Toolbox.GetRaveID returns after the writes above. The
            // continuation runs whether the reload succeeded or failed.
            CfgManager.ReloadAllConfigsAsync(Toolbox.GetRaveID(), The.Progress).ContinueWith(task =>
            {
                // The continuation runs off the UI thread, so widget work is moved to the main
                // thread. It is skipped if the dialog has closed meanwhile, so disposed widgets
                // are not touched.
                Lime.Application.InvokeOnMainThread(() =>
                {
                    if (IsClosed)
                    {
                        return;
                    }

                    RefreshInfo();

                    ActivateValueButtons(true);

                    // Until this point the text showed the plain new id without tags, so the
                    // highlight is put back here.
                    raveIdText.Text = HighlightIdSymbol();
                    AnimateValueButtons();
                });
            });
        }
    }
}
