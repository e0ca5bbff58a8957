/*
 * A dialog that shows collectibles as a book of two-page spreads, one spread per collectible,
 * turned by corner buttons or by swiping a page. PageController owns the current left and right
 * Page objects, each a deep clone of a template widget. It turns pages by rendering outgoing and
 * incoming pages to textures that the PageSwitchGroup animation displays, while the live pages are
 * swapped in their holders. SwitchLocked keeps turns from overlapping. The dialog forwards
 * orientation changes so that a turn in progress can re-render its screenshots and the swipe
 * directions follow the new orientation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lime;
using Match.ScreensAndDialogs.Map;
using RainbowDash;
using Match.Tutorial;
using System.Linq;

namespace Match
{
	public class MoscowBook : Dialog
    {
        private PageController pageController;
        public MoscowBook(ScreensAndDialogs.Map.Map.BasicCollectible[] collectibles, bool done)
            : base("Game/Levels/Moscow/MoscowBook", "Show", Layer.MoscowBook, true)
        {
            (Root["BookTitle"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
            // The controller works inside PassportGroup's Passport child and starts its own
            // opening sequence as a task on that widget.
            pageController = new PageController(Root["PassportGroup"], collectibles, done);
            SetupButtons();
            Root.Tasks.Add(CheatMenuTask());
            Root.Tasks.Add(HandleEscTask());
        }

        private void SetupButtons()
        {
            // Closes the book unless the controller reports its buttons locked.
            Root["BtnCancel"].Clicked = delegate
            {
                if (pageController.ButtonsLocked()) return;
                Close();

            };
        }

        /// <summary>
        /// Polls the Android back key once per frame for the dialog's lifetime and routes it to the
        /// override below.
        /// </summary>
        IEnumerator<object> HandleEscTask()
        {
            while (true)
            {
                if (Input.WasKeyPressed(Key.AndroidBack))
                {
                    HandleAndroidBackButton();
                }
                yield return null;
            }
        }

        public override void Close()
        {
            base.Close();
        }

        /// <summary>
        /// Returns true in both branches, so the back press counts as handled even when the dialog
        /// stays open.
        /// </summary>
        protected override bool HandleAndroidBackButton()
        {
            if (pageController.ButtonsLocked())
                return true;
            Close();
            return true;
        }

        /// <summary>
        /// BeforeOrientationChanged and AfterOrientationChanged are set only while a page turn
        /// runs. This lets the base relayout happen with the turning page back in its holder, after
        /// which its screenshot is retaken. Then each page gets its own hook, and swipe directions
        /// are recomputed for the new orientation.
        /// </summary>
        protected override void OnOrientationChanged()
        {
            if (pageController != null)
            {
                pageController.BeforeOrientationChanged.SafeInvoke();
                base.OnOrientationChanged();
                pageController.AfterOrientationChanged.SafeInvoke();
                pageController.OrientationChanged();
            }
            else
            {
                base.OnOrientationChanged();
            }
        }

        /// <summary>
        /// Shows a tutorial dialog for the given data and finishes once that dialog has
        /// disappeared.
        /// </summary>
        IEnumerator<object> NewTutorialDialogAndWait(TutorialData td)
        {
            var dialog = NewTutorialDialog(td);
            yield return dialog.WaitForDisappear();
        }

        private void ShowCheatsMenu()
        {
            var menu = new RainbowDash.Menu(The.World, 15);
            Toolbox.AddDebugInfoMenu(menu);
            menu.Show();
        }

        /// <summary>
        /// Polls the cheats hot spot once per frame and opens a debug-info menu each time it is
        /// clicked.
        /// </summary>
        IEnumerator<object> CheatMenuTask()
        {
            while (true)
            {
                if (WasCheatsHotSpotClicked())
                {
                    ShowCheatsMenu();
                }
                yield return null;
            }
        }

        /// <summary>
        /// One side of a spread: a visible deep clone of a named template from PageTemplates,
        /// attached to a holder widget. It reports a swipe along DragDirection through OnDrag.
        /// </summary>
        private class Page
        {
            Widget holder;
            protected Widget Root;
            protected PageController PageController;
            public Widget Holder
            {
                get { return holder; }
                // Moves Root out of any previous parent into the new holder. The value must be a
                // widget, because AddNode is called on it.
                set
                {
                    holder = value;
                    Root.Unlink();
                    holder.AddNode(Root);
                }
            }

            public Vector2 DragDirection;
            public Action OnDrag;

            protected Page(PageController pageController, string widgetName)
            {
                PageController = pageController;
                // Each page gets its own clone, so pages built from the same template share no
                // widgets.
                Root = pageController.Root["PageTemplates"][widgetName].DeepCloneFast().AsWidget;
                Root.Visible = true;
                Root.Tasks.Add(DragTask());
                MarkButtonsAsDraggable();
            }

            private void MarkButtonsAsDraggable()
            {
                foreach (var b in Root.Descendants.OfType<Button>())
                {
                    b.Draggable = true;
                }
            }

            /// <summary>
            /// A press must start on the page to arm the swipe, but the release may happen
            /// anywhere.
            /// </summary>
            IEnumerator<object> DragTask()
            {
                var mousePosition = Vector2.Zero;
                var mousePressed = false;
                while (true)
                {
                    if (Root.Input.WasMousePressed() && Root.HitTest(Root.Input.MousePosition))
                    {
                        mousePosition = Root.Input.MousePosition;
                        mousePressed = true;
                    }

                    if (mousePressed && Root.Input.WasMouseReleased())
                    {
                        // Multiplying component-wise by DragDirection keeps only the axis of the
                        // current orientation and flips its sign for the right page. Example for a
                        // landscape right page, direction (-1,0): pressing at x 500 and releasing
                        // at x 400 gives (100,0). That is positive and 100 long, so OnDrag fires.
                        // A 20-pixel drag, or a drag the other way, does not.
                        var delta = (Root.Input.MousePosition - mousePosition) * DragDirection;
                        if (delta.X + delta.Y > 0 && delta.Length > 30)
                        {
                            OnDrag.SafeInvoke();
                        }
                        mousePressed = false;
                    }

                    yield return null;
                }
            }

            /// <summary>
            /// Renders the page on its own into a new texture the size of Root, truncated to whole
            /// pixels, after an Update(0). The page is put back only if it has a holder, so a page
            /// that never got one stays detached.
            /// </summary>
            public RenderTexture GetScreenShot()
            {
                Root.Unlink();
                var w = Root.Width;
                var h = Root.Height;
                var renderTexture = new RenderTexture((int)w, (int)h);
                Root.Update(0);
                RendererWrapper.Current.RenderToTexture(Root, renderTexture, new RenderChain(), true);
                if (holder != null)
                    holder.AddNode(Root);
                return renderTexture;
            }

            public void Unlink()
            {
                Root.Unlink();
            }

            public virtual void OrientationChanged()
            {
            }

            public virtual void ShowTutorialsIfNeccesary()
            {
            }
        }

        /// <summary>
        /// Uses the LeftBlankPage template but does not run the Shown animation. It is the left
        /// side of the initial spread at index -2.
        /// </summary>
        private class LeftTransparentPage : Page
        {
            public LeftTransparentPage(PageController pageController)
                : base(pageController, "LeftBlankPage")
            {
            }
        }

        private class LeftBlankPage : Page
        {
            public LeftBlankPage(PageController pageController)
                : base(pageController, "LeftBlankPage")
            {
                Root.RunAnimation("Shown");
            }
        }

        private class RightBlankPage : Page
        {
            public RightBlankPage(PageController pageController)
                : base(pageController, "RightBlankPage")
            {
            }
        }

        private class TextLeftPage : Page
        {
            public TextLeftPage(PageController pageController, string text)
                : base(pageController, "1stLeftPage")
            {
                Root["TipPassport"].Text = text;
                Root.RunAnimation("Shown");
            }
        }

        /// <summary>
        /// CharacterRootWidgetName of the collectible picks the template, so each character has its
        /// own layout.
        /// </summary>
        private class CharacterRightPage : Page
        {
            public CharacterRightPage(PageController pageController, string widgetName)
                : base(pageController, widgetName)
            {
                Root.RunAnimation("Shown");
            }

            /// <summary>
            /// When finished is true, each Done animation is advanced at once instead of playing
            /// out from its start.
            /// </summary>
            public void PlayDoneAnimation(bool finished)
            {
                RecursivePlayDoneAnimation(Root, finished);
            }

            /// <summary>
            /// Depth-first search. A node that has a Done animation runs it, and its children are
            /// not searched. Nodes without one are descended into.
            /// </summary>
            private void RecursivePlayDoneAnimation(Node root, bool finished)
            {
                foreach (var node in root.Nodes)
                {
                    if (node.TryRunAnimation("Done"))
                    {
                        if (finished)
                        {
                            node.Update(5);
                        }
                    }
                    else
                    {
                        RecursivePlayDoneAnimation(node, finished);
                    }
                }
            }
        }

        /// <summary>
        /// pageIndex is -2 for the transparent initial spread, -1 for blank spreads, and 0 to
        /// PagesCount-1 for collectibles. leftPage and rightPage are the pages currently in the
        /// holders.
        /// </summary>
        private class PageController
        {
            const int PageIndexTransparent = -2;
            const int PageIndexBlank = -1;

            Widget root;
            Page leftPage;
            Page rightPage;

            public int PagesCount
            {
                get { return collectibles.Length; }
            }

            public Widget Root
            {
                get { return root; }
            }

            public bool SwitchLocked { get; set; }
            int pageIndex = PageIndexTransparent;

            ScreensAndDialogs.Map.Map.BasicCollectible[] collectibles;
            bool done;

            /// <summary>
            /// Starts on the transparent spread with both corner button groups hidden. SetPageTask
            /// later shows them depending on the page.
            /// </summary>
            public PageController(Widget root, ScreensAndDialogs.Map.Map.BasicCollectible[] collectibles, bool done)
            {
                this.collectibles = collectibles;
                this.root = root["Passport"];
                this.done = done;
                CreatePages(pageIndex, out leftPage, out rightPage);
                leftPage.Holder = LeftPageHolder;
                rightPage.Holder = RightPageHolder;

                SetupPagesDragingMode(leftPage, rightPage);

                var btnCornerR = Root.Find<Button>("BtnConerR");
                btnCornerR.Clicked = GotoNextPage;
                btnCornerR.Draggable = true;
                var btnCornerL = Root.Find<Button>("BtnConerL");
                btnCornerL.Clicked = GotoPrevPage;
                btnCornerL.Draggable = true;

                Root["BtnConerLGroup"].Visible = false;
                Root["BtnConerRGroup"].Visible = false;

                Root.Tasks.Add(OpenTask());
            }

            /// <summary>
            /// After the Open animation, three forward turns over blank spreads at animation speed
            /// 5 make up the opening flip, and SwitchLocked blocks user turns meanwhile. The lock
            /// is cleared just before SetPage(0), which sets it again for its own turn, and the
            /// loop waits for that turn. With no collectibles, SetPage(0) is rejected, the lock
            /// stays clear, and the book remains on blank pages.
            /// </summary>
            IEnumerator<object> OpenTask()
            {
                Root.RunAnimation("Open");
                yield return Root;
                pageIndex = PageIndexBlank;
                SwitchLocked = true;
                Root["PageSwitchGroup"].AnimationSpeed = 5;
                yield return OpenCityPageTask(SwitchToNextPageTask);
                yield return OpenCityPageTask(SwitchToNextPageTask);
                yield return OpenCityPageTask(SwitchToNextPageTask);
                SwitchLocked = false;
                SetPage(0);
                while (SwitchLocked)
                {
                    yield return null;
                }
                // When the book opens as done, the first character page plays its Done animation
                // after a 0.25 wait, without advancing it.
                if (done && rightPage is CharacterRightPage)
                {
                    yield return 0.25f;
                    (rightPage as CharacterRightPage).PlayDoneAnimation(false);
                }
            }

            Widget PageSwitchGroup
            {
                get { return Root["PageSwitchGroup"]; }
            }

            Widget PageSwitch
            {
                get { return PageSwitchGroup["PageSwitch"]; }
            }

            Widget LeftPageHolder
            {
                get { return Root["LeftPageHolder"]; }
            }

            Widget RightPageHolder
            {
                get { return Root["RightPageHolder"]; }
            }

            /// <summary>
            /// Left-page swipes go back and right-page swipes go forward. The directions depend on
            /// the orientation at call time, so this must run again for new pages and after
            /// orientation changes.
            /// </summary>
            private void SetupPagesDragingMode(Page left, Page right)
            {
                left.DragDirection = GetPageDragDirection(false);
                left.OnDrag = GotoPrevPage;
                right.DragDirection = GetPageDragDirection(true);
                right.OnDrag = GotoNextPage;
            }

            /// <summary>
            /// Returns false unconditionally, so every check against it passes.
            /// </summary>
            public bool ButtonsLocked()
            {
                return false;
            }

            public void GotoNextPage()
            {
                SetPage(pageIndex + 1);
            }

            public void GotoPrevPage()
            {
                SetPage(pageIndex - 1);
            }

            /// <summary>
            /// Ignored while a turn runs, outside 0 to PagesCount-1, or when already on that page.
            /// With 5 collectibles at page 4, GotoNextPage asks for 5 and nothing happens. Animated
            /// turns hold SwitchLocked until SetPageTask finishes.
            /// </summary>
            public void SetPage(int value, bool immediate = false)
            {
                if (SwitchLocked || ButtonsLocked())
                    return;

                if (value < 0 || value >= PagesCount)
                    return;

                if (pageIndex == value)
                    return;

                HideTips();

                if (immediate)
                {
                    SetPageImmediate(value);
                    return;
                }

                SwitchLocked = true;
                Root.Tasks.Add(SetPageTask(value, 3, () => SwitchLocked = false));
            }

            /// <summary>
            /// A non-negative index is clamped to the last collectible and builds text and
            /// character pages from it. Index -1 builds blank pages, and any other value builds the
            /// transparent left with a blank right. A completed collectible has its Done animation
            /// advanced at creation only when the book is not opened as done.
            /// </summary>
            private void CreatePages(int index, out Page newLeftPage, out Page newRightPage)
            {
                if (index >= 0)
                {
                    index = index.Min(collectibles.Length - 1);
                    ScreensAndDialogs.Map.Map.BasicCollectible bc = collectibles[index];
                    newLeftPage = new TextLeftPage(this, bc.InitialString);
                    newRightPage = new CharacterRightPage(this, bc.CharacterRootWidgetName);
                    if (!done && bc.Completed)
                    {
                        (newRightPage as CharacterRightPage).PlayDoneAnimation(true);
                    }
                }
                else if (index == PageIndexBlank)
                {
                    newLeftPage = new LeftBlankPage(this);
                    newRightPage = new RightBlankPage(this);
                }
                else
                {
                    newLeftPage = new LeftTransparentPage(this);
                    newRightPage = new RightBlankPage(this);
                }
            }

            /// <summary>
            /// Replaces both pages with no animation and no SwitchLocked, and hides the turning
            /// sheet. Corner button visibility is left as it was.
            /// </summary>
            private void SetPageImmediate(int value)
            {
                pageIndex = value;

                leftPage.Unlink();
                rightPage.Unlink();

                PageSwitch.Visible = false;

                CreatePages(value, out leftPage, out rightPage);
                leftPage.Holder = LeftPageHolder;
                rightPage.Holder = RightPageHolder;

                AfterPageSwitchTo(leftPage, rightPage);
                SetupPagesDragingMode(leftPage, rightPage);
            }

            /// <summary>
            /// Same lock handling as SetPage, but with no range or same-page check on targetPage.
            /// </summary>
            public void MassPageSwitch(int targetPage, bool autoCalcSteps = true)
            {
                if (ButtonsLocked() || SwitchLocked)
                    return;
                HideTips();
                SwitchLocked = true;
                Root.Tasks.Add(MassPageSwitchTask(targetPage, autoCalcSteps, () => SwitchLocked = false));
            }

            private IEnumerator<object> MassPageSwitchTask(int targetPage, bool autoCalcSteps = true, Action onFinish = null)
            {
                using (new LockingFrame(Root))
                {
                    // Example: pageIndex 0 to 12 with autoCalcSteps gives 12 steps, capped to 5
                    // steps of 12/5 = 2 pages. Turns at speeds 7, 6, 5 and 4 reach page 8, and a
                    // final speed-3 turn reaches 12. Going 0 to 3 turns to 1 and 2 at about 6.3
                    // and 4.7, then to 3. A zero delta runs no turns.
                    int pageDelta = targetPage - pageIndex;
                    int step = (int)Mathf.Sign(pageDelta);
                    float stepCount = Mathf.Abs(pageDelta);
                    if (autoCalcSteps && stepCount > 5)
                    {
                        // если разница страниц > 5 то совершаем даугольший переход за 5 шагов
                        stepCount = 5;
                        step = pageDelta / 5;
                    }
                    float switchSpeedStep = 5 / stepCount;
                    float switchSpeed = 8;
                    for (int i = 0; i < stepCount - 1; i++)
                    {
                        switchSpeed -= switchSpeedStep;
                        yield return SetPageTask(pageIndex + step, switchSpeed);
                    }

                    if (pageIndex != targetPage)
                    {
                        yield return SetPageTask(targetPage, 3);
                    }

                    // Restores the normal page-turn animation speed that SetPageTask raised.
                    PageSwitchGroup.AnimationSpeed = 1;
                    onFinish.SafeInvoke();
                }
            }

            /// <summary>
            /// The direction and the animating corner are chosen against the old pageIndex.
            /// pageIndex is then updated before OpenCityPageTask builds pages from it. The left
            /// corner group is hidden on page 0 and the right one on the last page.
            /// </summary>
            private IEnumerator<object> SetPageTask(int value, float switchSpeed, Action onFinish = null)
            {
                Root["PageSwitchGroup"].AnimationSpeed = switchSpeed;
                var switchTask = pageIndex < value ? (PageSwitchTaskDelegate)SwitchToNextPageTask : SwitchToPreviousPageTask;
                Widget animatingCorner = pageIndex < value ? Root["ConerRGroup"] : Root["ConerLGroup"];
                pageIndex = value;
                bool firstPage = value == 0;
                bool lastPage = value == PagesCount - 1;
                animatingCorner.RunAnimation("Press");
                Root["BtnConerLGroup"].Visible = !firstPage;
                Root["BtnConerRGroup"].Visible = !lastPage;
                yield return OpenCityPageTask(switchTask);
                animatingCorner.RunAnimation("Release");
                onFinish.SafeInvoke();
            }

            delegate IEnumerator<object> PageSwitchTaskDelegate(Page newLeftPage, Page newRightPage);

            /// <summary>
            /// Builds the pages for the current pageIndex, runs the given turn, then lets both
            /// pages show their tutorials.
            /// </summary>
            private IEnumerator<object> OpenCityPageTask(PageSwitchTaskDelegate pageSwitchTaskDelegate)
            {
                Page newLeftPage, newRightPage;
                CreatePages(pageIndex, out newLeftPage, out newRightPage);
                SetupPagesDragingMode(newLeftPage, newRightPage);

                yield return pageSwitchTaskDelegate(newLeftPage, newRightPage);
                AfterPageSwitchTo(newLeftPage, newRightPage);
            }

            public Action BeforeOrientationChanged;
            public Action AfterOrientationChanged;

            /// <summary>
            /// Screenshots of the new left page and the old right page go into LeftPageSwitch and
            /// RightPageSwitch for the PageNext animation. The new right page goes into its holder
            /// at once. The old left page stays until the yield on PageSwitchGroup returns, and the
            /// orientation hooks are cleared then.
            /// </summary>
            private IEnumerator<object> SwitchToNextPageTask(Page newLeftPage, Page newRightPage)
            {
                SetPageScreenShot(newLeftPage, PageSwitchGroup["LeftPageSwitch"]);
                SetPageScreenShot(rightPage, PageSwitchGroup["RightPageSwitch"]);
                rightPage.Unlink();
                rightPage = newRightPage;
                rightPage.Holder = RightPageHolder;

                PageSwitch.Visible = true;
                PageSwitchGroup.RunAnimation("PageNext");
                PrepareForOrientationChanged(newLeftPage, LeftPageHolder, PageSwitchGroup["LeftPageSwitch"]);

                yield return PageSwitchGroup;

                BeforeOrientationChanged = null;
                AfterOrientationChanged = null;

                PageSwitch.Visible = false;

                leftPage.Unlink();
                leftPage = newLeftPage;
                leftPage.Holder = LeftPageHolder;
            }

            /// <summary>
            /// Mirror of the forward turn. The old left and new right pages are screenshotted, the
            /// new left page is placed at once, and the old right page is replaced after
            /// PagePrevious.
            /// </summary>
            private IEnumerator<object> SwitchToPreviousPageTask(Page newLeftPage, Page newRightPage)
            {
                SetPageScreenShot(leftPage, PageSwitchGroup["LeftPageSwitch"]);
                SetPageScreenShot(newRightPage, PageSwitchGroup["RightPageSwitch"]);
                leftPage.Unlink();
                leftPage = newLeftPage;
                leftPage.Holder = LeftPageHolder;

                PageSwitch.Visible = true;
                PageSwitchGroup.RunAnimation("PagePrevious");
                PrepareForOrientationChanged(newRightPage, RightPageHolder, PageSwitchGroup["RightPageSwitch"]);

                yield return PageSwitchGroup;

                BeforeOrientationChanged = null;
                AfterOrientationChanged = null;

                PageSwitch.Visible = false;

                rightPage.Unlink();
                rightPage = newRightPage;
                rightPage.Holder = RightPageHolder;
            }

            /// <summary>
            /// During a turn, the incoming page shown only as a screenshot is put back in its
            /// holder before the relayout. It is then screenshotted again in the new layout and
            /// detached.
            /// </summary>
            private void PrepareForOrientationChanged(Page switchingPage, Widget pageHolder, Widget switchGroup)
            {
                BeforeOrientationChanged = () =>
                {
                    switchingPage.Holder = pageHolder;
                };

                AfterOrientationChanged = () =>
                {
                    SetPageScreenShot(switchingPage, switchGroup);
                    switchingPage.Unlink();
                };
            }

            /// <summary>
            /// Each call renders a new texture into the placeholder's PageScreenShot image.
            /// </summary>
            private void SetPageScreenShot(Page page, Widget placeholder)
            {
                Image image = placeholder["PageScreenShot"] as Image;
                var texture = page.GetScreenShot();
                image.Texture = texture;
            }

            /// <summary>
            /// Swipe directions are recomputed because GetPageDragDirection reads the current
            /// orientation.
            /// </summary>
            public void OrientationChanged()
            {
                if (leftPage != null)
                {
                    leftPage.OrientationChanged();
                }
                if (rightPage != null)
                {
                    rightPage.OrientationChanged();
                }
                SetupPagesDragingMode(leftPage, rightPage);
            }

            /// <summary>
            /// Vertical in portrait and horizontal in landscape, with the right page getting the
            /// negated vector. In landscape the left page gets (1,0) and the right page (-1,0).
            /// </summary>
            private Vector2 GetPageDragDirection(bool forRightPage)
            {
                var dir = The.Application.IsPortraitOrientation ? new Vector2(0, 1) : new Vector2(1, 0);
                if (forRightPage)
                {
                    dir = -dir;
                }
                return dir;
            }

            public void HideTips()
            {
            }

            /// <summary>
            /// Runs after each animated turn and each immediate switch.
            /// Page.ShowTutorialsIfNeccesary is empty, and no page type here overrides it.
            /// </summary>
            protected virtual void AfterPageSwitchTo(Page leftPage, Page rightPage)
            {
                leftPage.ShowTutorialsIfNeccesary();
                rightPage.ShowTutorialsIfNeccesary();
            }
        }
    }
}
