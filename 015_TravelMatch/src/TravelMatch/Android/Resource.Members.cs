// The resource fields that the designer halves fill or that the head reads, but that neither half declares.
// Their ids come from the packaging step, which doesn't run here, so they keep 0.
namespace TravelMatch.Android
{
	public partial class Resource
	{
		public partial class Styleable
		{
			/// <summary>
			/// Declared without initializers, so each array is null rather than empty until a
			/// partial half assigns it; reading its Length or an element before then throws.
			/// </summary>
			public static int[] ActionBar, ActionBarLayout, ActionMenuItemView, ActionMode, ActivityChooserView, AlertDialog,
				AppBarLayout, AppBarLayoutStates, AppBarLayout_Layout, AppCompatImageView, AppCompatSeekBar,
				AppCompatTextHelper, AppCompatTextView, AppCompatTheme, BottomNavigationView,
				BottomSheetBehavior_Layout, ButtonBarLayout, CollapsingToolbarLayout,
				CollapsingToolbarLayout_Layout, ColorStateListItem, CompoundButton, ConstraintLayout_Layout,
				ConstraintSet, CoordinatorLayout, CoordinatorLayout_Layout, DesignTheme, DrawerArrowToggle,
				FloatingActionButton, FloatingActionButton_Behavior_Layout, FontFamily, FontFamilyFont,
				ForegroundLinearLayout, LinearConstraintLayout, LinearLayoutCompat, LinearLayoutCompat_Layout,
				ListPopupWindow, LoadingImageView, MenuGroup, MenuItem, MenuView, NavigationView, PopupWindow,
				PopupWindowBackgroundState, RecycleListView, RecyclerView, ScrimInsetsFrameLayout,
				ScrollingViewBehavior_Layout, SearchView, SignInButton, SnackbarLayout, Spinner, SwitchCompat,
				TabItem, TabLayout, TextAppearance, TextInputLayout, Toolbar, View, ViewBackgroundHelper,
				ViewStubCompat, com_facebook_like_view, com_facebook_login_view, com_facebook_profile_picture_view;
		}

		/// <summary>
		/// Not partial, unlike Styleable, so no other part of Resource may declare its own
		/// Drawable; its members belong here alone.
		/// </summary>
		public class Drawable
		{
			public static int icon, icon_lollipop;
		}

		public class Id
		{
			/// <summary>
			/// Both ids hold the same value while unassigned, so a lookup by id cannot tell Message
			/// from Title.
			/// </summary>
			public static int Message, Title;
		}

		public class Layout
		{
			public static int LocalNotification;
		}

		/// <summary>
		/// Inside Resource and its nested types, the plain name String means this class, not
		/// System.String; write string or System.String there for text.
		/// </summary>
		public class String
		{
			public static int AppName;
		}
	}
}
