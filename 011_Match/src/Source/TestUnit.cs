/*
 * Binds a test item's data to a list-row widget. It shows the name, turns play, delete and row
 * clicks into events, shows the buttons only while selected, and lets the name be edited in place.
 * A rename is applied when the name text loses focus, through an ApplyChangesComponent that
 * compares against the last accepted name and then either stores the new name or rolls it back.
 * OnCreate prepares a row with a one-line editor. ApplyChangesComponent checks its text owner on
 * each update for focus loss and text changes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using Lime;
using Match;

namespace Match.Source
{
	[SuppressMessage("ReSharper", "MemberCanBeProtected.Global")]
    public abstract class TestUnit<T> : ITestUnit where T : ITestUnitData
    {
        public event System.Action<TestUnit<T>> PlayClicked;
        public event System.Action<TestUnit<T>> DeleteClicked;
        public event System.Action<TestUnit<T>> Selected;

        public delegate bool CanApplyNameDelegate(string name);
        public Action<string, string> Renamed;

        [SuppressMessage("ReSharper", "MemberCanBeProtected.Global")]
        public T Data;
        public Widget Widget { get; protected set; }
        public Widget ResultScene { get; protected set; }
        
        protected SimpleText NameText { get; set; }
        protected Button PlayButton { get; set; }
        protected Button DeleteButton { get; set; }
        protected Widget Label { get; set; }

        private readonly string name;

        public CanApplyNameDelegate CanApplyName;

        private ApplyChangesComponent applyChangesComp;
        protected bool isSelected;
        
        [SuppressMessage("ReSharper", "VirtualMemberCallInConstructor")]
        public TestUnit(T unit, string name)
        {
            this.name = name;
            Data = unit;
        }

        /// <summary>
        /// Called whenever a row widget is bound, possibly more than once. It assigns the button
        /// handlers rather than adding them, and it replaces the rename component.
        /// </summary>
        public virtual void OnOwnerChanged(Widget owner)
        {
            Widget = owner;

            NameText = (SimpleText) Widget["Text"];

            NameText.Color = Color4.White;
            NameText.TextColor = Color4.White;
            NameText.Text = Data.Name;

            Label = Widget["Label"];
            PlayButton = (Button)Widget["BtnPlay"];
            DeleteButton = (Button)Widget["BtnDelete"];
            ResultScene = Widget["Result"];
            
            PlayButton.Clicked = OnPlay;
            DeleteButton.Clicked = OnDelete;
            Widget.Clicked = OnSelect;
            
            // A selection made before binding is applied here.
            PlayButton.Visible = isSelected;
            DeleteButton.Visible = isSelected;

            NameText.RevokeFocus();

            // The last accepted name, starting from the one at bind time, is used for comparison and rollback.
            string prevName = NameText.Text;
            // Removing the old component first keeps a rebind from stacking components that hold a
            // stale prevName.
            NameText.Components.Remove<ApplyChangesComponent>();
            applyChangesComp = new ApplyChangesComponent();
            NameText.Components.Add(applyChangesComp);
            applyChangesComp.ApplyChanges = () =>
            {
                string newName = NameText.Text;
                if (prevName != newName)
                {
                    // A missing CanApplyName counts as a rejection, so without a validator every
                    // rename is rolled back.
                    if (CanApplyName?.Invoke(newName) ?? false)
                    {
                        Data.Name = newName;
                        // Renamed receives the old name first, then the new one, e.g. A then B.
                        Renamed?.Invoke(prevName, newName);
                        prevName = newName;
                    }
                    else
                    {
                        NameText.Text = prevName;
                    }
                }
            };
        }

        public virtual void OnCreate(Widget root)
        {
            MakeEditor((SimpleText)root["Text"]);
            root["BtnPlay"].Visible = false;
            root["BtnDelete"].Visible = false;
        }

        public abstract void UpdateResultScene();

        protected virtual void OnPlay() => PlayClicked?.Invoke(this);
        protected virtual void OnDelete() => DeleteClicked?.Invoke(this);
        protected virtual void OnSelect() => Selected?.Invoke(this);

        public virtual void Select()
        {
            isSelected = true;
            // The buttons are null until OnOwnerChanged runs, so selecting an unbound unit only
            // records the flag.
            if (PlayButton != null)
            {
                PlayButton.Visible = true;
            }
            if (DeleteButton != null)
            {
                DeleteButton.Visible = true;
            }
        }

        public virtual void Unselect()
        {
            isSelected = false;
            if (PlayButton != null)
            {
                PlayButton.Visible = false;
            }
            if (DeleteButton != null)
            {
                DeleteButton.Visible = false;
            }
        }
        
        protected bool AcceptText(string text)
        {
            // The editor refuses typed text containing a backtick, tilde, ё or Ё.
            return !text.Contains('`') && !text.Contains('ё') && !text.Contains('~') && !text.Contains('Ё');
        }

        protected Editor MakeEditor(SimpleText text)
        {
            // The editor keeps the text to one line and filters input through AcceptText. The
            // caret draws as a white vertical line of thickness 3, blinking every 0.4 seconds.
            var hginTextParams = new EditorParams()
            {
                MaxLines = 1,
                AcceptText = AcceptText
            };

            text.Caret.IsVisible = true;
            Editor t =  new Editor(text, hginTextParams, text, text.ParentWidget);
            new CaretDisplay(text, t.CaretPos, new CaretParams()
            {
                BlinkInterval = 0.4f,
                CaretPresenter = new VerticalLineCaret {Color = Color4.White, Thickness = 3}
            });
            return t;
        }

        public virtual void Dispose()
        {
            // Expects OnOwnerChanged to have run, since the buttons and widget are dereferenced
            // without checks.
            PlayButton.Clicked -= OnPlay;
            DeleteButton.Clicked -= OnDelete;
            Widget.Clicked -= OnSelect;
        }
    }

    /// <summary>
    /// Only SimpleText and RichText may own this component.
    /// </summary>
    [AllowedComponentOwnerTypes(typeof(SimpleText), typeof(RichText))]
    public class ApplyChangesComponent : NodeBehavior
    {
        public string Text;
        private Widget text;
        private bool isFocused;

        public System.Action ApplyChanges;
        public System.Action TextChanged;

        protected override void OnOwnerChanged(Node oldOwner)
        {
            text = Owner as Widget;
            // Records the owner's focus at attach time, so Update does not report an earlier focus
            // loss. A null owner counts as unfocused.
            isFocused = text?.IsFocused() ?? false;
        }

        public override void Update(float delta)
        {
            // Focus loss is detected as an edge: focused at the end of the last update but not
            // now. ApplyChanges therefore fires once per loss.
            if (isFocused && !text.IsFocused())
            {
                ApplyChanges?.Invoke();
            }

            // Text starts null, so the first update with non-null owner text raises TextChanged.
            if (Text != text.Text)
            {
                Text = text.Text;
                TextChanged?.Invoke();
            }

            base.Update(delta);
            // Refreshed after base.Update, so the next update compares against the latest focus
            // state.
            isFocused = text.IsFocused();
        }

        public override void Dispose()
        {
            base.Dispose();
            // Clearing the delegates means no handler runs after disposal.
            TextChanged = null;
            ApplyChanges = null;
        }
    }
}
