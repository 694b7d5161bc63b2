/*
 * Builds cascading hover popups. Hovering an element asks its attached factory for a popup window,
 * shows it, and links the element, the popup and the hosting window through attached properties.
 * Every window opened from the same starting element shares one Guid, either copied from the host
 * popup or newly created, so a whole cascade can be found and closed by that id. Mouse-leave
 * handlers hit-test what the pointer moved onto, then keep the tree, trim it below a window or
 * close it; the root-element handler does this after a short delay. Pinned windows survive every
 * close.
 */
namespace ZenreVex.DataView
{
	using System;
	using System.Windows;
	using System.Windows.Input;
	using ZenreVex.Common;
	using global::Common;
	using Gurock.SmartInspect;

	public class PopupTreeHelper
	{
		#region Construction

		/// <summary>
		/// Registers the attached properties once per type. Guid defaults to Guid.Empty, which the
		/// close methods treat as no tree. The mouse position defaults to (0,0).
		/// </summary>
		static PopupTreeHelper()
		{
			GuidProperty = DependencyProperty.RegisterAttached("Guid"
				, typeof(Guid)
				, typeof(PopupTreeHelper)
				, new FrameworkPropertyMetadata(Guid.Empty));
			ParentElementProperty = DependencyProperty.RegisterAttached("ParentElement"
				, typeof(UIElement)
				, typeof(PopupTreeHelper)
				, new PropertyMetadata(null));
			ChildPopupWindowProperty = DependencyProperty.RegisterAttached("ChildPopupWindow"
				, typeof(Window)
				, typeof(PopupTreeHelper)
				, new PropertyMetadata(null));
			CreatePopupFuncProperty = DependencyProperty.RegisterAttached("CreatePopupFunc"
				, typeof(Func<Window>)
				, typeof(PopupTreeHelper)
				, new PropertyMetadata(null));
			ParentDrawnElementProperty = DependencyProperty.RegisterAttached("ParentDrawnElement"
				, typeof(object)
				, typeof(PopupTreeHelper)
				, new PropertyMetadata(null));
			MouseLocationWhenOpenedProperty = DependencyProperty.RegisterAttached("MouseLocationWhenOpened"
				, typeof(Point)
				, typeof(PopupTreeHelper)
				, new PropertyMetadata(default(Point)));
		}

		#endregion

		#region Attached properties

		/// <summary>
		/// Used to make sure child popups are only closed for hovered element
		/// </summary>
		public static readonly DependencyProperty GuidProperty;
		/// <summary>
		/// Back-link from a popup to the element whose hover opened it.
		/// </summary>
		public static readonly DependencyProperty ParentElementProperty;
		/// <summary>
		/// Forward link from an element or window to the popup opened from it. Chained window to
		/// window, it forms the list that CloseAllChildPopups walks.
		/// </summary>
		public static readonly DependencyProperty ChildPopupWindowProperty;
		/// <summary>
		/// Factory called on hover; returning null means no popup is shown for that element.
		/// </summary>
		public static readonly DependencyProperty CreatePopupFuncProperty;
		public static readonly DependencyProperty ParentDrawnElementProperty;
		/// <summary>
		/// Screen position of the pointer at the moment the popup was created.
		/// </summary>
		public static readonly DependencyProperty MouseLocationWhenOpenedProperty;

		#endregion
		#region Methods

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static Point GetMouseLocationWhenOpened(DependencyObject obj)
		{
			return (Point)obj.GetValue(MouseLocationWhenOpenedProperty);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static void SetMouseLocationWhenOpened(DependencyObject obj, Point value)
		{
			obj.SetValue(MouseLocationWhenOpenedProperty, value);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static object GetParentDrawnElement(DependencyObject obj)
		{
			return (object)obj.GetValue(ParentDrawnElementProperty);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static void SetParentDrawnElement(DependencyObject obj, object value)
		{
			obj.SetValue(ParentDrawnElementProperty, value);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static Func<Window> GetCreatePopupFunc(DependencyObject obj)
		{
			return (Func<Window>)obj.GetValue(CreatePopupFuncProperty);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static void SetCreatePopupFunc(DependencyObject obj, Func<Window> value)
		{
			obj.SetValue(CreatePopupFuncProperty, value);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static Guid GetGuid(DependencyObject obj)
		{
			return (Guid)obj.GetValue(GuidProperty);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static void SetGuid(DependencyObject obj, Guid value)
		{
			obj.SetValue(GuidProperty, value);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static UIElement GetParentElement(DependencyObject obj)
		{
			return (UIElement)obj.GetValue(ParentElementProperty);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static void SetParentElement(DependencyObject obj, UIElement value)
		{
			obj.SetValue(ParentElementProperty, value);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static Window GetChildPopupWindow(DependencyObject obj)
		{
			return (Window)obj.GetValue(ChildPopupWindowProperty);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static void SetChildPopupWindow(DependencyObject obj, Window value)
		{
			obj.SetValue(ChildPopupWindowProperty, value);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static void OnMouseHovered(object sender, RoutedEventArgs e)
		{
			try
			{
				var rootElement = (UIElement)sender;

				// A popup already visible for this element is left as it is, so repeated hover
				// events do not stack copies.
				if (GetChildPopupWindow(rootElement)?.IsVisible ?? false)
				{
					return;
				}

				var popupWindow = GetCreatePopupFunc(rootElement)();
				if (popupWindow == null)
				{
					return;
				}

				// Tags the root and the popup with the shared tree id before linking them, so the
				// popup carries the id when its MouseLeave fires.
				SetGuid(rootElement, popupWindow);
				SetParentElement(popupWindow, rootElement);
				SetChildPopupWindow(rootElement, popupWindow);

				SetMouseLocationWhenOpened(popupWindow, MouseHelper.GetMousePositionOnScreen());
				// Also records the popup on the window hosting the element, so a trim below that
				// window reaches this new level.
				var popupTreeRootWindow = rootElement.FindParentWindow();
				if (popupTreeRootWindow != null)
				{
					SetChildPopupWindow(popupTreeRootWindow, popupWindow);
				}

				// The leave handler is attached before Show so the first leave is already caught.
				popupWindow.MouseLeave += OnMouseLeavePopup;
				popupWindow.Show();
			}
			catch (Exception ex)
			{
				// Any failure is logged at Warning level and that hover simply opens nothing.
				LogSessions.Main.LogExceptionUnique("in PopupTreeHelper.OnMouseHovered", ex, null, Level.Warning);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static void OnMouseLeavePopup(object sender, MouseEventArgs e)
		{
			var elementUnderMouse = HitTestHelper.GetElementUnderMouse();
			var childPopupWindow = (Window)sender;
			var childGuid = GetGuid(childPopupWindow);

			// Nothing is hit under the pointer, for example because it left the application's
			// windows, so the whole tree closes.
			if (elementUnderMouse == null)
			{
				ClosePopupsTree(childGuid);
				return;
			}

			// The pointer went back to the element that opened this popup, so the popup stays.
			if (object.Equals(GetChildPopupWindow(elementUnderMouse), childPopupWindow))
			{
				return;
			}

			var parentWindow = elementUnderMouse.FindParentWindow();

			if (parentWindow == null)
			{
				ClosePopupsTree(childGuid);
				return;
			}

			var parentWindowGuid = GetGuid(parentWindow);

			// The pointer moved into another window of the same tree, such as the parent popup.
			// Only the levels below that window close. Example: root, then popup A, then popup B;
			// leaving B for A closes B and anything B opened, while A stays.
			if (parentWindowGuid.Equals(childGuid))
			{
				CloseAllChildPopups(parentWindow);
				return;
			}

			// The pointer is in an untagged window or in a window of another tree.
			ClosePopupsTree(childGuid);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static async void OnMousLeaveRootElement(object sender, MouseEventArgs e)
		{
			var elementUnderMouse = HitTestHelper.GetElementUnderMouse();
			var rootElement = (UIElement)sender;
			var guid = GetGuid(rootElement);

			if (elementUnderMouse == null)
			{
				await ActionDelayHelper
					.ExecuteWithDelayAsync(() => ClosePopupsTree(guid)
						, () =>
						{
							var currentElementUnderMouse = HitTestHelper.GetElementUnderMouse();
							if (currentElementUnderMouse == null)
							{
								return true;
							}

							var childPopupWindow = GetChildPopupWindow(rootElement);

							if (childPopupWindow == null)
							{
								return true;
							}

							return !Equals(currentElementUnderMouse.FindParentWindow(), childPopupWindow);
						}
						, GetDelayMs(null, BaseClosingPopupsDelaysMs));
				return;
			}

			if (Equals(GetChildPopupWindow(elementUnderMouse), rootElement))
			{
				return;
			}

			var elUnderMouseParentWindow = elementUnderMouse.FindParentWindow();

			// The pointer is in a window of this same tree, so only the levels below that window
			// are targeted, on the condition that the pointer is out of the child popup.
			if (elUnderMouseParentWindow != null && GetGuid(elUnderMouseParentWindow).Equals(guid))
			{
				var childPopupWindow = GetChildPopupWindow(rootElement);

				// With no child popup recorded there is nothing to close.
				if (GetChildPopupWindow(rootElement) == null)
					return;

				await ActionDelayHelper
					.ExecuteWithDelayAsync(() => CloseAllChildPopups(elUnderMouseParentWindow)
						, () => IsMouseOutOfWindow(childPopupWindow)
						, GetDelayMs(childPopupWindow, BaseClosingPopupsDelaysMs));
			}
			else
			{
				// The pointer is anywhere else, so the whole tree is targeted under the same
				// out-of-popup condition.
				var childPopupWindow = GetChildPopupWindow(rootElement);
				if (GetChildPopupWindow(rootElement) == null)
					return;

				await ActionDelayHelper
					.ExecuteWithDelayAsync(() => ClosePopupsTree(guid)
						, () => IsMouseOutOfWindow(childPopupWindow)
						, GetDelayMs(childPopupWindow, BaseClosingPopupsDelaysMs));
			}
		}

		/// <summary>
		/// True when the pointer is over nothing, or over any window other than the given one.
		/// </summary>
		private static bool IsMouseOutOfWindow(Window window)
		{
			var elementUnderMouse = HitTestHelper.GetElementUnderMouse();
			var windowUnderMouse = elementUnderMouse == null ? null : elementUnderMouse.FindParentWindow();
			return !Equals(windowUnderMouse, window);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static bool IsMouseOverPopupTree(Guid popupTreeGuid)
		{
			// Reads the tree id of the hit element itself, not of its window. An untagged element
			// reads Guid.Empty.
			var elementUnderMouse = HitTestHelper.GetElementUnderMouse();

			if (elementUnderMouse == null)
				return false;

			return GetGuid(elementUnderMouse) == popupTreeGuid;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static void SetGuid(UIElement rootElement, Window popupWindow)
		{
			var rootElementParentWindow = rootElement.FindParentWindow();
			Guid guidToSet;

			if (rootElementParentWindow != null &&
			    GetGuid(rootElementParentWindow) != Guid.Empty)
			{
				guidToSet = GetGuid(rootElementParentWindow);
			}
			else
			{
				guidToSet = Guid.NewGuid();
			}

			SetGuid((DependencyObject)rootElement, guidToSet);
			SetGuid((DependencyObject)popupWindow, guidToSet);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static void ClosePopupsTree(Guid guid)
		{
			// Every untagged window reads Guid.Empty, so an empty id would match them all; it is
			// therefore treated as no tree.
			if (guid == Guid.Empty)
			{
				return;
			}

			// Closes every application window carrying this id, at any level, except pinned ones.
			AppWindowsHelper.CloseWindows(x => GetGuid(x) == guid && !PinableWindowHelper.GetIsPinned(x));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static void CloseAllChildPopupsOfParentWindow(UIElement el)
		{
			// For an element inside a popup, this trims the levels below that popup and leaves the
			// popup itself open.
			CloseAllChildPopups(el.FindParentWindow());
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static void CloseAllChildPopups(Window popup)
		{
			if (popup == null)
			{
				return;
			}

			var childPopup = GetChildPopupWindow(popup);
			// Follows the chain downward. A pinned popup stays open, but the walk still continues
			// through it to the levels below.
			while (childPopup != null)
			{
				PinableWindowHelper.CloseIfNotPinned(childPopup);
				childPopup = GetChildPopupWindow(childPopup);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static int GetDelayMs(Window wnd, int baseDelayMs = BaseClosingPopupsDelaysMs)
		{
			// The window is not consulted, so the result is the base delay; for example,
			// GetDelayMs(null) gives 300.
			return baseDelayMs;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static int GetDelayMs(double popupX, double popupY, double popupWidth, double popupHeight
			, Point initialMousePosition, Point currentMousePosition
			, int baseDelayMs)
		{
			// Positions and size are ignored, and the base delay is returned unchanged.
			return baseDelayMs;
		}

		#endregion

		#region Constants
		/// <summary>
		/// Default wait, in milliseconds, before a root element's leave handler closes anything.
		/// </summary>
		public const int BaseClosingPopupsDelaysMs = 300;
		#endregion
	}
}
