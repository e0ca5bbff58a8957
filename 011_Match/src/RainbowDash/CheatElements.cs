/*
 * Builds the nodes of a cheat menu tree: sections holding checkboxes, multi-value switches and
 * plain action items, plus a fixed palette that colours them per section. A Section factory method
 * creates each node, registers its action with the Menu under a slash-joined id path built from
 * the parent chain, and adds it to the section's child list. Widgets are created lazily from
 * templates in Menu.WidgetScene or Menu.CreateItemButton, and are added to the section's ItemPanel
 * only when first accessed. Section.EnsureButtonsCreated forces creation for the section's direct
 * children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Lime;
using Match;
using Match.Source.ScreensAndDialogs;

namespace RainbowDash
{
    public class NiceColors
    {
        /// <summary>
        /// Each palette has 12 entries, and indexing wraps with %, so BasicColor(13) returns entry
        /// 1. Because % keeps the sign, a negative index throws.
        /// </summary>
        static readonly Color4[] baseColors = MakeColors(204, 153);

        public static Color4 BasicColor(int i) => baseColors[i % baseColors.Length];

        static readonly Color4[] accentColors = MakeColors(178, 102);

        public static Color4 AccentColor(int i) => accentColors[i % accentColors.Length];

        static readonly Color4[] darkTextColors = MakeColors(30, 20, 0.3f);

        public static Color4 DarkTextColor(int i) => darkTextColors[i % darkTextColors.Length];

        /// <summary>
        /// darken scales both tint bytes and the full channel x. For darkTextColors (30, 20, 0.3)
        /// this gives i0 = 9, i1 = 6 and x = (byte)76.5 = 76. With darken = 1, x is 255 and the
        /// tints are unchanged.
        /// </summary>
        static Color4[] MakeColors(byte i0, byte i1, float darken = 1)
        {
            i0 = (byte)((float)i0 * darken);
            i1 = (byte)((float)i1 * darken);
            var x = (byte)(darken * 255);
            var colors = new[]
            {
                new Color4(x, i1, i1, 255),
                new Color4(x, i0, i1, 255),

                new Color4(x, x, i1, 255),
                new Color4(i0, x, i1, 255),
                new Color4(i1, x, i1, 255),
                new Color4(i1, x, i0, 255),
                new Color4(i1, x, x, 255),
                new Color4(i1, i0, x, 255),
                new Color4(i1, i1, x, 255),
                new Color4(i0, i1, x, 255),

                new Color4(x, i1, x, 255),
                new Color4(x, i1, i0, 255),

            };

            return colors;
        }

        public static readonly Color4 DarkerGray = new Color4(32, 32, 32, 255);
    }


    public class CheatCheckBox : ICheatTreeNode
    {
        public Lazy<Widget> LazyWidget;
        public Action OnSwitch;
        public Func<bool> IsChecked;
        public Color4 CheckedColor;

        string textFallback;

        public Section Parent { get; set; }

        /// <summary>
        /// Before the widget exists, the text is kept in textFallback. The lazy factory reads
        /// cb.Text while IsValueCreated is still false, so it picks up the fallback and copies it
        /// into the new button.
        /// </summary>
        public string Text
        {
            get
            {
                if (LazyWidget == null || !LazyWidget.IsValueCreated)
                {
                    return textFallback;
                }

                return LazyWidget.Value["TextPresenter"].Text;
            }
            set
            {
                if (LazyWidget == null || !LazyWidget.IsValueCreated)
                {
                    textFallback = value;
                    return;
                }

                LazyWidget.Value["TextPresenter"].Text = value;
            }
        }

        /// <summary>
        /// Forces the widget to be created, which also adds it to the section panel. Update then
        /// syncs the On/Off animation.
        /// </summary>
        public void EnsureCreated()
        {
            _ = LazyWidget.Value;
            Update();
        }

        /// <summary>
        /// A node with no parent gets "./id". Otherwise the id is appended to the parent section's
        /// path, for example "./Debug/god_mode" if the parent path is "./Debug".
        /// </summary>
        public string CheatIdText()
        {
            string id = Helper.TrimTextForId(Text);
            if (Parent == null)
            {
                return "./" + id;
            }
            else
            {
                return string.Join("/", Parent.CheatIdText(), id);
            }
        }

        /// <summary>
        /// This is the handler registered with the Menu, so it can run before the widget exists.
        /// Update then forces creation through LazyWidget.Value.
        /// </summary>
        public void Toggle()
        {
            Match.Logger.Write("[CHEAT]: " + CheatIdText());
            OnSwitch?.Invoke();
            Update();
            Match.CheatStats.SendCheatUsageStats(CheatIdText());
        }

        /// <summary>
        /// Unlike CheatSwitch.Update, this always touches LazyWidget.Value, so calling it creates
        /// the widget. The background turns gray only when the button is disabled, and is never
        /// restored here.
        /// </summary>
        public void Update()
        {
            var widget = LazyWidget.Value;
            var state = IsChecked();
            widget["MainGroup"].RunAnimation(state ? "On" : "Off", "ToggleState");
            if (!widget.Enabled)
            {
                widget["Background"].Color = Color4.Gray;
            }
        }
    }

    /// <summary>
    /// Cycles a displayed slot index from 0 to valuesAmount - 1, independently of what Value()
    /// returns. The label shows Text followed by the formatted current Value().
    /// </summary>
    public class CheatSwitch<T> : ICheatTreeNode
    {
        public Lazy<Widget> LazyWidget;
        public Action<T> OnSwitch;
        public Func<T> Value;
        public Func<T, string> ValueFormatter;

        /// <summary>
        /// Must be positive: Toggle takes currentValue modulo it. It must also equal the number of
        /// slot nodes in OptionSlider, because Update indexes slider.Nodes by it.
        /// </summary>
        private readonly int valuesAmount;
        private int currentValue = 0;

        private string text;

        public CheatSwitch(int valuesAmount)
        {
            this.valuesAmount = valuesAmount;
        }

        public Section Parent { get; set; }

        public string Text
        {
            get
            {
                return text;
            }
            // Setting Text in the object initializer calls Update while LazyWidget is still null.
            // The guard in Update makes that a no-op.
            set
            {
                text = value;
                Update();
            }
        }

        public void EnsureCreated()
        {
            _ = LazyWidget.Value;
            Update();
        }

        public string CheatIdText()
        {
            string id = Helper.TrimTextForId(Text);
            if (Parent == null)
            {
                return "./" + id;
            }
            else
            {
                return string.Join("/", Parent.CheatIdText(), id);
            }
        }

        /// <summary>
        /// OnSwitch receives Value() as read before the slot index advances. With valuesAmount 3
        /// the index goes 0, 1, 2, 0.
        /// </summary>
        public void Toggle()
        {
            Match.Logger.Write("[CHEAT]: " + CheatIdText());
            OnSwitch?.Invoke(Value());
            currentValue = (currentValue + 1) % valuesAmount;
            Update();
            Match.CheatStats.SendCheatUsageStats(CheatIdText());
        }

        public string GetFullText() => Text + ": " + ValueFormatter(Value());

        /// <summary>
        /// Does nothing until the widget exists. After that it rewrites the label and plays
        /// "Active" on slot currentValue and "Inactive" on every other slot.
        /// </summary>
        public void Update()
        {
            if (LazyWidget != null && LazyWidget.IsValueCreated)
            {
                LazyWidget.Value.Text = GetFullText();
                var slider = LazyWidget.Value["OptionSlider"];
                for (int i = 0; i < valuesAmount; i++)
                {
                    slider.Nodes[i].RunAnimation(currentValue == i ? "Active" : "Inactive");
                }
            }
        }
    }

    public class Item : ICheatTreeNode
    {
        public Lazy<Button> LazyButton;
        public Action Action;
        string textFallback;

        public Section Parent { get; set; }

        public string Text
        {
            get
            {
                if (LazyButton == null || !LazyButton.IsValueCreated)
                {
                    return textFallback;
                }

                return LazyButton.Value.Text;
            }
            // Once the button exists, the size constraints are recomputed after each text change
            // so the button fits the new label.
            set
            {
                if (LazyButton == null || !LazyButton.IsValueCreated)
                {
                    textFallback = value;
                }
                else
                {
                    LazyButton.Value.Text = value;

                    Helper.UpdateButtonSizeConstraints(LazyButton.Value);
                }


            }
        }

        /// <summary>
        /// Only materializes the button. Unlike the other nodes there is no visual state to sync.
        /// </summary>
        public void EnsureCreated()
        {
            _ = LazyButton.Value;
        }

        public string CheatIdText()
        {
            string id = Helper.TrimTextForId(Text);
            if (Parent == null)
            {
                return "./" + id;
            }
            else
            {
                return string.Join("/", Parent.CheatIdText(), id);
            }
        }
    }

    /// <summary>
    /// Enumerating a Section yields its direct child nodes in the order the factory methods added
    /// them.
    /// </summary>
    public class Section : ICheatTreeNode, IEnumerable<ICheatTreeNode>
    {
        List<ICheatTreeNode> child;
        readonly int colorIndex;

        /// <summary>
        /// Id is passed to Menu.Section when creating subsections. IdText "." is the default path
        /// root, which yields child ids such as "./name".
        /// </summary>
        public int Id = -1;
        public string IdText = ".";

        public readonly Menu Menu;
        public Widget ItemPanel;
        public Widget FoldButton;

        public int Depth;
        public Action<string> SetText;

        public Section Parent { get; set; }

        /// <summary>
        /// Write-only. It hides or shows the item panel and, if present, the fold button together.
        /// </summary>
        public bool Visible
        {
            set
            {
                ItemPanel.Visible = value;
                if (FoldButton != null)
                {
                    FoldButton.Visible = value;
                }
            }
        }

        public string CheatIdText()
        {
            if (Parent != null)
            {
                return string.Join("/", Parent.CheatIdText(), IdText);
            }
            else
            {
                return IdText;
            }
        }

        public void EnsureCreated() { }

        public Section(Menu menu, Widget itemPanel, Widget foldButton, int colorIndex)
        {
            this.Menu = menu;
            ItemPanel = itemPanel;
            FoldButton = foldButton;
            this.colorIndex = colorIndex;
            child = new List<ICheatTreeNode>();
        }

        /// <summary>
        /// Creation is delegated to Menu.Section using this section's Id and Depth. The result is
        /// recorded as a child so EnsureButtonsCreated and enumeration include it.
        /// </summary>
        public Section SubSection(string name)
        {
            var ra = Menu.Section(Id, name, Depth);
            child.Add(ra);
            return ra;
        }

        /// <summary>
        /// The picker dialog is opened with the getter's current values, and the setter receives
        /// the dialog's result on close.
        /// </summary>
        public Item EnumPicker<T>(string message, string dialogTitle, Func<IEnumerable<T>> getter, Action<IEnumerable<T>> setter) where T : Enum
        {
            return Item(message, () =>
            {
                var dlg = new EnumPicker<T>(dialogTitle, getter());
                dlg.Closed += setter;
            }, null, false, Platform.All);
        }

        public CheatCheckBox CheckBox(
            string text, Func<bool> isChecked, Action onSwitch, Func<bool> enabled = null, bool enabledInForceStageMode = false,
            Platform supportedPlatforms = Platform.All)
        {
            var cb = new CheatCheckBox()
            {
                Text = text,
                OnSwitch = onSwitch,
                IsChecked = isChecked,
                Parent = this,
                CheckedColor = NiceColors.AccentColor(colorIndex).Transparentify(0.5f),
            };
            // The factory runs on first access of LazyWidget.Value: it clones the CheckBox
            // template, colours it by section, wires Clicked to Toggle, and adds it to ItemPanel.
            cb.LazyWidget = new Lazy<Widget>(() =>
            {
                var button = Menu.WidgetScene["CheckBox"].DeepCloneFast<Button>();
                button["Background"].Color = NiceColors.BasicColor(colorIndex);
                button.Id = Helper.TrimTextForId(text);
                button.Text = cb.Text;
                button.Clicked = cb.Toggle;
                // Availability is evaluated once, at creation. DisableIfUnsupported runs
                // afterwards and can override it to false.
                button.Enabled = DefaultCheatAvailabilityCheck(enabled, enabledInForceStageMode);
                DisableIfUnsupported(button, supportedPlatforms);

                Helper.UpdateButtonSizeConstraints(button);
                ItemPanel.AddNode(button);
                return button;
            });
            // Registration uses the path computed now, from the initial text and parent.
            Menu.RegisterCheat(cb.CheatIdText(), cb.Toggle);

            child.Add(cb);
            return cb;
        }

        public CheatSwitch<T> Switch<T>(
            string text, Func<T> value, Func<T, string> valueFormatter, Action<T> onSwitch,
            int valuesCount, Func<bool> enabled = null, bool enabledInForceStageMode = false,
            Platform supportedPlatforms = Platform.All)
        {
            var cs = new CheatSwitch<T>(valuesCount)
            {
                Text = text,
                OnSwitch = onSwitch,
                Value = value,
                ValueFormatter = valueFormatter,
                Parent = this
            };
            cs.LazyWidget = new Lazy<Widget>(() =>
            {
                var button = Menu.WidgetScene["Switch"].DeepCloneFast<Button>();
                button["Background"].Color = NiceColors.BasicColor(colorIndex);

                // The OptionSlot template is coloured and then unlinked so it is not left inside
                // the button. valuesCount clones of it become the slider slots that Update
                // indexes.
                var prefabWidget = button["OptionSlot"];
                prefabWidget.Color = NiceColors.DarkTextColor(colorIndex);
                prefabWidget.Unlink();

                var slider = button["OptionSlider"];
                for (int i = 0; i < valuesCount; i++)
                {
                    slider.AddNode(prefabWidget.DeepCloneFast<Widget>());
                }

                button.Id = Helper.TrimTextForId(text);
                button.Text = cs.GetFullText();
                button.Clicked = cs.Toggle;
                button.Enabled = DefaultCheatAvailabilityCheck(enabled, enabledInForceStageMode);
                DisableIfUnsupported(button, supportedPlatforms);

                Helper.UpdateButtonSizeConstraints(button);
                ItemPanel.AddNode(button);
                return button;
            });
            Menu.RegisterCheat(cs.CheatIdText(), cs.Toggle);

            child.Add(cs);
            return cs;
        }

        /// <summary>
        /// Reuses an existing button's text and Clicked handler as the label and action of a new
        /// item.
        /// </summary>
        public Item Item(Button button) => Item(button.Text, button.Clicked);

        public Item Item(
            string text, Action action, Func<bool> enabled = null, bool enabledInForceStageMode = false,
            Platform supportedPlatforms = Platform.All)
        {
            var item = new Item()
            {
                Text = text,
                Action = action,
                Parent = this
            };
            // Shared by the button's Clicked event and the Menu registration. It logs, closes the
            // menu before running the action, then reports usage and refreshes total completed
            // levels.
            void cheatAction()
            {
                Match.Logger.Write("[CHEAT]: " + item.CheatIdText());
                Menu.Close();
                item.Action();
                Match.CheatStats.SendCheatUsageStats(item.CheatIdText());
                Match.The.Progress.UpdateTotalLevelsCompleted();
            }

            Button lazyButtonCreator()
            {
                var button = Menu.CreateItemButton();
                button.DecorateButton(NiceColors.BasicColor(colorIndex));
                button.Id = Helper.TrimTextForId(text);
                button.Text = item.Text;
                Helper.UpdateButtonSizeConstraints(button);

                // Added with += rather than assigned, so any handler already on the created button
                // is kept.
                button.Clicked += cheatAction;
                button.Enabled = DefaultCheatAvailabilityCheck(enabled, enabledInForceStageMode);
                DisableIfUnsupported(button, supportedPlatforms);
                ItemPanel.AddNode(button);
                return button;
            }
            item.LazyButton = new Lazy<Button>(lazyButtonCreator);
            Menu.RegisterCheat(item.CheatIdText(), cheatAction);

            child.Add(item);
            return item;
        }

        public Item ChangeValue<T>(string message, Func<T> getter, Action<T> setter, Func<string, T> converter, string pattern, string textDialogMessage = "Enter")
        {
            // The label embeds getter() once at creation, so it shows the value from that moment.
            // On close, the dialog input goes through converter and then setter.
            return Item($"{message}, current: {getter()}", () =>
            {
                var dlg = new TextInputDialog(textDialogMessage, new Regex(pattern));
                dlg.Closed += s => setter(converter(s));
            }, null, false, Platform.All);
        }

        /// <summary>
        /// Creates two separate items, suffixed " for payers" and " for non payers", each with its
        /// own getter and setter but the same converter and pattern.
        /// </summary>
        public void ChangeValuePayersDependent<T>(
            string message, Func<T> payerGetter, Func<T> nonPayerGetter,
            Action<T> payerSetter, Action<T> nonPayerSetter, Func<string, T> converter, string pattern, string textDialogMessage = "Enter")
        {
            ChangeValue(message + " for payers", payerGetter, payerSetter, converter, pattern, textDialogMessage);
            ChangeValue(message + " for non payers", nonPayerGetter, nonPayerSetter, converter, pattern, textDialogMessage);
        }

        public Item IntRange(
            string message, string dialogMessage, Func<Match.IntRange> getter,
            Action<Match.IntRange> setter)
        {
            return Item($"{message} current: {getter()}", () =>
            {
                // The pattern accepts two unsigned integers separated by a comma, with optional
                // spaces, for example "3, 10". Input that passes the pattern but fails TryParse
                // shows an alert instead of calling the setter.
                var dlg = new TextInputDialog(dialogMessage, new Regex(@"^\s*[0-9]+\s*,\s*[0-9]+\s*$"),
                    "Format should be {number}, {number}");
                dlg.Closed += s =>
                {
                    if (Match.IntRange.TryParse(s, out Match.IntRange result))
                    {
                        setter(result);
                    }
                    else
                    {
                        new Match.AlertDialog("Invalid format", Match.Layer.Alert);
                    }
                };
            }, null, false, Platform.All);
        }

        public Item ChangeValue(string message, Func<int> getter, Action<int> setter, string textDialogMessage = "Enter") =>
            ChangeValue(message, getter, setter, int.Parse, @"\d+", textDialogMessage);

        /// <summary>
        /// Parses with the invariant culture so "." is always the decimal separator, for example
        /// "-2.5".
        /// </summary>
        public Item ChangeValue(string message, Func<float> getter, Action<float> setter, string textDialogMessage = "Enter") =>
            ChangeValue(message, getter, setter, s => float.Parse(s, CultureInfo.InvariantCulture), @"[+-]?([0-9]*[.])?[0-9]+", textDialogMessage);

        public void ChangeValuePayersDependent(
            string message, Func<int> payerGetter, Func<int> nonPayerGetter,
            Action<int> payerSetter, Action<int> nonPayerSetter, string textDialogMessage = "Enter") =>
            ChangeValuePayersDependent(message, payerGetter, nonPayerGetter, payerSetter, nonPayerSetter, int.Parse, @"\d+", textDialogMessage);

        /// <summary>
        /// Starts true and ANDs in each active condition. With isEnabled null,
        /// ForceStageEnvironment on and enabledInForceStageMode false, the result is false.
        /// </summary>
        private bool DefaultCheatAvailabilityCheck(Func<bool> isEnabled, bool enabledInForceStageMode)
        {
            var result = true;
            if (isEnabled != null)
            {
                result &= isEnabled();
            }
            if (Match.Toolbox.ForceStageEnvironment)
            {
                result &= enabledInForceStageMode;
            }
            return result;
        }

        /// <summary>
        /// Only direct children are materialized. A subsection's EnsureCreated is empty, so nested
        /// sections are not created by this call.
        /// </summary>
        public void EnsureButtonsCreated()
        {
            foreach (var widget in child)
            {
                widget.EnsureCreated();
            }
        }

        /// <summary>
        /// Checks only the iOS flag of supportedPlatforms. If it is missing, the button is disabled
        /// and outlined with a red 2-unit bounds presenter.
        /// </summary>
        public void DisableIfUnsupported(Button button, Platform supportedPlatforms)
        {
            if ((supportedPlatforms & Platform.iOS) == 0)
            {
                button.Enabled = false;
                button.CompoundPostPresenter.Add(new WidgetBoundsPresenter(Color4.Red, 2, 0));
            }
        }


        public IEnumerator<ICheatTreeNode> GetEnumerator() => child.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
