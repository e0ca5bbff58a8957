/*
 * Reveals a text widget's content gradually over Duration seconds. Play or an Action keyframe
 * starts a task that raises fraction from 0 to 1 and invalidates the text each frame. A
 * TextProcessor hook then rewrites the text: plain text is truncated, while rich text is parsed
 * into word and tag symbols and its unrevealed tail is wrapped in a transparent style, so hidden
 * characters still take up layout space.
 */
using Lime;
using System.Collections.Generic;
using Yuzu;
using System.Linq;
using System;

namespace TravelMatch.Types.Components
{
    [TangerineRegisterComponent]
    [AllowedComponentOwnerTypes(typeof(RichText), typeof(SimpleText))]
    public class TextPrinterComponent : NodeBehavior
    {
        public enum PrintAction
        {
            Play
        }

        /// <summary>
        /// The allowed owner types are RichText and SimpleText, so the cast to IText holds for any
        /// registered owner.
        /// </summary>
        public IText Owner => (IText)base.Owner;

        [YuzuMember]
        public double Duration { get; set; }

        /// <summary>
        /// Frame-based view of Duration; setting it converts frames to seconds.
        /// </summary>
        [YuzuMember]
        public int Frames
        {
            get => AnimationUtils.SecondsToFrames(Duration);
            set => Duration = AnimationUtils.FramesToSeconds(value);
        }

        [Trigger]
        [TangerineKeyframeColor(17)]
        public PrintAction Action { get; set; }

        const string InvisibleStyleName = "PrinterInvisible";
        /// <summary>
        /// At 1 ProcessText leaves the text untouched; the print task moves it from 0 to 1.
        /// </summary>
        float fraction = 1f;

        /// <summary>
        /// Parsed symbol tree of the last rich text, reused until the text's hash changes.
        /// </summary>
        CompoundSymbol compound;
        int textHash;

        public override void OnTrigger(string property, object value, double animationTimeCorrection = 0)
        {
            base.OnTrigger(property, value, animationTimeCorrection);
            // Trigger properties are named "[FullName, AssemblyName].Property"; playback is
            // skipped in UI component preview mode.
            if (property == $"[{typeof(TextPrinterComponent).FullName}, {typeof(TextPrinterComponent).Assembly.GetName().Name}].{nameof(Action)}" &&
                !base.Owner.GetTangerineFlag(TangerineFlags.UIComponentPreviewMode))
            {
                Play();
            }
        }

        Task printTask;

        public WaitPredicate Play()
        {
            // Disposing the previous task restarts printing from the beginning.
            printTask?.Dispose();
            printTask = base.Owner.Tasks.Add(PrintTask((float)Duration));
            // Steps once with zero delta, so for a nonzero Duration fraction is already 0 and the
            // text is hidden before the next render.
            printTask.Advance(0);
            return Task.WaitWhile(() => printTask?.Completed != true);
        }

        IEnumerator<object> PrintTask(float duration)
        {
            try
            {
                var remain = duration;
                do
                {
                    // Example: duration 2 with a 0.5 delta leaves remain 1.5 and fraction 0.25; a
                    // duration of 0 gives fraction 1 and the loop exits after one pass.
                    remain -= Task.Current.Delta;

                    fraction = duration == 0 ? 1 : (duration - remain.Max(0)) / duration;
                    fraction = fraction.Clamp(0, 1);
                    Owner.Invalidate();
                    yield return null;
                } while (remain > 0);
            }
            finally
            {
                // Runs on completion and on Dispose, so interrupted printing always snaps back to
                // the full text.
                if (fraction != 1)
                {
                    Owner?.Invalidate();
                }   

                fraction = 1;
            }
        }
        protected override void OnOwnerChanged(Node oldOwner)
        {
            base.OnOwnerChanged(oldOwner);
            // The old owner loses the text hook and any running print, so a stale task cannot keep
            // invalidating it.
            if (oldOwner != null)
            {
                ((IText)oldOwner).TextProcessor -= ProcessText;
                printTask?.Dispose();
                printTask = null;
            }
            if (Owner != null)
            {
                Owner.TextProcessor += ProcessText;
            }
        }

        protected override void OnRegister()
        {
            base.OnRegister();
            // Rich text needs a style named PrinterInvisible; it is cloned from Nodes[0], which
            // must be a TextStyle, with its colour made transparent.
            if (Owner is RichText richTextOwner && !richTextOwner.TryFind(InvisibleStyleName, out TextStyle style))
            {
                style = (TextStyle)richTextOwner.Nodes[0].Clone();
                style.Id = InvisibleStyleName;
                style.TextColor = Color4.Transparent;
                richTextOwner.Nodes.Add(style);
            }
        }

        private void ProcessText(ref string text, Widget widget)
        {
            // Fully shown text passes through unchanged, and a zero fraction hides everything.
            if (fraction == 1) return;
            if (fraction == 0)
            {
                text = string.Empty;
                return;
            }
            // insert invisible tag just after the visible share of symbols
            if (Owner is RichText)
            {
                // Parses again only when the text changes; otherwise the cached tree is reused
                // every frame.
                if (compound == null || textHash != text.GetHashCode())
                {
                    textHash = text.GetHashCode();
                    compound = new CompoundSymbol();
                    TagParser.Parse(compound.Symbols, text);
                }
                // Example: 10 countable symbols at fraction 0.35 give a budget of 3.
                int budget = (int)(compound.Count() * fraction);
                text = compound.Print(ref budget, InvisibleStyleName);
            }
            else
            {
                // Plain text has no tags, so keeping the first Length × fraction characters is
                // enough.
                int budget = (int)(text.Length * fraction);
                text = text.Substring(0, budget);
            }
        }
        public class TagParser
        {
            /// <summary>
            /// Collects runs of plain characters into WordSymbols and hands each opening tag to
            /// ParseTaggedString, which recurses. Returns the index of the first closing "&lt;/",
            /// or the text length if there is none.
            /// </summary>
            public static int Parse(List<ISymbol> symbols, string text)
            {
                WordSymbol wordSymbol = null;
                for (int i = 0; i < text.Length; i++)
                {
                    var symbol = text[i];
                    if (symbol == '<')
                    {
                        wordSymbol = null;
                        // Assumes a '<' is never the last character.
                        if (text[i + 1] == '/')
                        {
                            // closing tag
                            return i;
                        }
                        // For "<b>hi</b>" this adds 8, leaving i on the final '>', which the
                        // loop's i++ then skips.
                        i += ParseTaggedString(symbols, text.Substring(i));
                    }
                    else
                    {
                        if (wordSymbol == null)
                        {
                            wordSymbol = new WordSymbol();
                            symbols.Add(wordSymbol);
                        }
                        wordSymbol.Data += symbol;
                    }
                }
                return text.Length;
            }

            private static int ParseTaggedString(List<ISymbol> symbols, string text)
            {
                // The tag name is everything between '<' and the first '>'; len is the length of
                // "<name>".
                string tagName = text.Substring(1, text.IndexOf('>') - 1);
                int len = tagName.Length + 2;
                var compoundSymbol = new CompoundSymbol();
                var tagSymbol = new TagSymbol(tagName);
                symbols.Add(tagSymbol);
                int r = Parse(compoundSymbol.Symbols, text.Substring(len));
                // An empty tag keeps Compound null and then counts as a single symbol.
                if (compoundSymbol.Symbols.Any())
                {
                    tagSymbol.Compound = compoundSymbol;
                }
                // Covers "<name>", the inner text and "</name" but not the last '>'; for
                // "<b>hi</b>": 3 + 2 + 2 + 1 = 8.
                return len + r + 2 + tagName.Length;
            }
        }
        public interface ISymbol
        {
            string Print(ref int budget, string invisibleTagName);
            int Count();
        }

        public class WordSymbol : ISymbol
        {
            public string Data;

            public int Count() => Data.Length;

            /// <summary>
            /// Spends up to budget characters; if the budget runs out inside the word, the rest is
            /// wrapped in the invisible tag, e.g. "Hello" with budget 2 gives
            /// "He&lt;PrinterInvisible&gt;llo&lt;/PrinterInvisible&gt;".
            /// </summary>
            public string Print(ref int budget, string invisibleTagName)
            {
                var p = Math.Min(Data.Length, budget);
                budget -= p;
                if (p != Data.Length)
                {
                    // insert invisibleTag
                    return $"{Data.Substring(0, p)}<{invisibleTagName}>{Data.Substring(p, Data.Length - p)}</{invisibleTagName}>";
                }
                return Data;
            }
        }
        public class CompoundSymbol : ISymbol
        {
            public List<ISymbol> Symbols = new List<ISymbol>();

            public int Count()
            {
                return Symbols.Sum(s => s.Count());
            }

            /// <summary>
            /// Passes the same budget through the children in order, so earlier symbols are
            /// revealed first.
            /// </summary>
            public string Print(ref int budget, string invisibleTagName)
            {
                var resultString = string.Empty;
                foreach (var symbol in Symbols)
                {
                    resultString += symbol.Print(ref budget, invisibleTagName);
                }
                return resultString;
            }
        }

        public class TagSymbol : ISymbol
        {
            private string tagName;
            public CompoundSymbol Compound;

            public TagSymbol(string tagName)
            {
                this.tagName = tagName;
            }

            public int Count()
            {
                if (Compound == null) return 1;
                return Compound.Count();
            }

            /// <summary>
            /// An empty tag costs one unit and is dropped once the budget is 0; a tag with content
            /// is always emitted, with its hidden part wrapped inside it.
            /// </summary>
            public string Print(ref int budget, string invisibleTagName)
            {
                string resultString = string.Empty;
                if (Compound == null)
                {
                    if (budget == 0) return "";
                    budget--;
                }
                else
                {
                    resultString = Compound.Print(ref budget, invisibleTagName);
                }
                return $"<{tagName}>{resultString}</{tagName}>";
            }
        }
    }
}
