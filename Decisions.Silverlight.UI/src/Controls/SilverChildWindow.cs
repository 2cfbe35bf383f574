/*
 * Wraps a SilverWindow created in the constructor and turns its show and close lifecycle into this
 * control's own Opening, Opened, Closing and Closed events, with Closing handlers able to veto a
 * cancelable close. Content placed in the control that implements ISilverWindowAwareContent is
 * linked back to this window, and its property changes are relayed as this control's own. Window
 * options are dependency properties that raise PropertyChanged when they change. The explicit
 * ISilverWindowContent getters use a locally set value first, then the content's own value, then a
 * fallback. DialogResult, Show and Close all go through the wrapped window.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Decisions.Silverlight.UI.Controls.Layers;

namespace Decisions.Silverlight.UI.Controls
{
    public abstract class SilverChildWindow : ContentControl, ISilverWindow, ISilverWindowContent, INotifyPropertyChanged
    {
        /// <summary>
        /// Assigned once in the constructor; members still check it for null and then do nothing or
        /// return null.
        /// </summary>
        protected SilverWindow window = null;

        protected SilverChildWindow()
        {
            window = new SilverWindow(this);
            // These subscriptions route the wrapped window's lifecycle into the private raisers
            // below, which fire this class's public events.
            window.BeforeShow += (s, a) => OnOpening();
            window.AfterShow += (s, a) => OnOpened();
            // CanBeClosed runs only when the close can be canceled, so Closing subscribers are not
            // called for closes that cannot be vetoed.
            window.Closing += (s, a) => { if (a.CanCancel && !CanBeClosed()) a.Canceled = true; };
            window.AfterClose += (s, a) => OnClosed();
            this.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            this.VerticalContentAlignment = VerticalAlignment.Stretch;
            this.IsTabStop = false;
        }

        /// <summary>
        /// The old content is detached before the new one is attached, so a replaced element no
        /// longer has its notifications relayed and is handed a null window.
        /// </summary>
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            if (oldContent is ISilverWindowAwareContent)
            {
                if (oldContent is INotifyPropertyChanged)
                    ((INotifyPropertyChanged)oldContent).PropertyChanged -= OnContentPropertyChanged;
                ((ISilverWindowAwareContent)oldContent).SetWindow(null);
            }

            // Only content that implements ISilverWindowAwareContent is subscribed to, even if
            // other content implements INotifyPropertyChanged.
            if (newContent is ISilverWindowAwareContent)
            {
                if (newContent is INotifyPropertyChanged)
                    ((INotifyPropertyChanged)newContent).PropertyChanged += OnContentPropertyChanged;
                ISilverWindowAwareContent op = (ISilverWindowAwareContent)newContent;
                op.SetWindow(this);
            }
        }

        private void OnContentPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Ignores events from content that is no longer current or does not implement
            // ISilverWindowContent, then re-raises the same property name so bindings to this
            // control's WindowTitle or Can* values refresh.
            if (sender != Content || !(sender is ISilverWindowContent))
                return;
            OnPropertyChanged(args.PropertyName);
        }

		/// <summary>
		/// Fires when the Window gets closed.
		/// </summary>
		public event EventHandler Closed;
		/// <summary>
		/// Fires before the Window is closed.
		/// </summary>
		public event EventHandler<CancelEventArgs> Closing;

		/// <summary>
		/// Fires when the Window is showing.
		/// </summary>
		public event EventHandler Opening;
		/// <summary>
		/// Fires after the Window is shown and after all events and callbacks are processed.
		/// </summary>
		public event EventHandler Opened;

        private void OnClosed()
        {
            if (Closed != null)
                Closed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Starts with Cancel false, so with no handlers it returns true; any handler that sets
        /// Cancel vetoes the close.
        /// </summary>
        private bool CanBeClosed()
        {
            CancelEventArgs e = new CancelEventArgs();
            e.Cancel = false;

            if (Closing != null)
            {
                Closing(this, e);
            }

            return !e.Cancel;
        }

        private void OnOpening()
        {
            if (Opening != null)
                Opening(this, EventArgs.Empty);
        }

        private void OnOpened()
        {
            if (Opened != null)
                Opened(this, EventArgs.Empty);
        }

        /// <summary>
        /// Defaults are true for AutoFocusContent, false for the Can* flags and null for the title.
        /// The title is registered under the name "WindowTitle" but stored in the TitleProperty
        /// field.
        /// </summary>
        public static DependencyProperty AutoFocusContentProperty = DependencyProperty.Register("AutoFocusContent", typeof(bool), typeof(SilverChildWindow), new PropertyMetadata(true, new PropertyChangedCallback(OnAutoFocusContentChanged)));
        public static DependencyProperty CanMaximizeProperty = DependencyProperty.Register("CanMaximize", typeof(bool), typeof(SilverChildWindow), new PropertyMetadata(false, new PropertyChangedCallback(OnCanMaximizeChanged)));
        public static DependencyProperty CanResizeProperty = DependencyProperty.Register("CanResize", typeof(bool), typeof(SilverChildWindow), new PropertyMetadata(false, new PropertyChangedCallback(OnCanResizeChanged)));
        public static DependencyProperty CanMoveProperty = DependencyProperty.Register("CanMove", typeof(bool), typeof(SilverChildWindow), new PropertyMetadata(false, new PropertyChangedCallback(OnCanMoveChanged)));
        public static DependencyProperty CanCloseProperty = DependencyProperty.Register("CanClose", typeof(bool), typeof(SilverChildWindow), new PropertyMetadata(false, new PropertyChangedCallback(OnCanCloseChanged)));
        public static DependencyProperty TitleProperty = DependencyProperty.Register("WindowTitle", typeof(string), typeof(SilverChildWindow), new PropertyMetadata(null, new PropertyChangedCallback(OnWindowTitleChanged)));

        /// <summary>
        /// Each change callback follows the same pattern: it returns silently for any other owner
        /// type and otherwise raises PropertyChanged with the matching property name.
        /// </summary>
        private static void OnAutoFocusContentChanged(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            SilverChildWindow window = source as SilverChildWindow;
            if (window == null)
                return;

            window.OnPropertyChanged("AutoFocusContent");
        }

        private static void OnCanMaximizeChanged(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            SilverChildWindow window = source as SilverChildWindow;
            if (window == null)
                return;

            window.OnPropertyChanged("CanMaximize");
        }

        private static void OnCanResizeChanged(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            SilverChildWindow window = source as SilverChildWindow;
            if (window == null)
                return;

            window.OnPropertyChanged("CanResize");
        }

        private static void OnCanMoveChanged(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            SilverChildWindow window = source as SilverChildWindow;
            if (window == null)
                return;

            window.OnPropertyChanged("CanMove");
        }

        private static void OnCanCloseChanged(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            SilverChildWindow window = source as SilverChildWindow;
            if (window == null)
                return;

            window.OnPropertyChanged("CanClose");
        }

        private static void OnWindowTitleChanged(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            SilverChildWindow window = source as SilverChildWindow;
            if (window == null)
                return;

            window.OnPropertyChanged("WindowTitle");
        }

        public virtual bool? DialogResult
        {
            get
            {
                return window == null ? null : window.DialogResult;
            }
            set
            {
                if (window != null)
                    window.DialogResult = value;
            }
        }

        /// <summary>
        /// True only when DialogResult is true; both null and false give false.
        /// </summary>
        public bool IsConfirmed
        {
            get
            {
                bool? result = DialogResult;
                return result.GetValueOrDefault() && result.HasValue;
            }
        }

        public string WindowTitle
        {
            get
            {
                // A null stored title falls back to the content's WindowTitle when the content
                // supplies one.
                string tmp = (string)GetValue(TitleProperty);
                if (tmp == null && Content is ISilverWindowContent)
                    return ((ISilverWindowContent)Content).WindowTitle;
                else
                    return tmp;
            }
            set
            {
                SetValue(TitleProperty, value);
            }
        }

 		public bool AutoFocusContent
		{
			get
			{
				return (bool)GetValue(AutoFocusContentProperty);
			}
			set
			{
				SetValue(AutoFocusContentProperty, value);
			}
		}
		/// <summary>
		/// ReadLocalValue ignores defaults and styles, so only an explicit assignment wins.
		/// Example: never set and the content is not ISilverWindowContent gives true; set locally
		/// to false gives false whatever the content says.
		/// </summary>
		bool? ISilverWindowContent.AutoFocusContent
		{
			get
			{
				object o = ReadLocalValue(AutoFocusContentProperty);
				if (o == DependencyProperty.UnsetValue || !(o is bool))
				{
					if (Content is ISilverWindowContent)
						return ((ISilverWindowContent)Content).AutoFocusContent;
					else
						return true;
				}
				else
					return (bool)o;
			}
		}

		public bool CanMaximize
		{
			get
			{
				return (bool)GetValue(CanMaximizeProperty);
			}
			set
			{
				SetValue(CanMaximizeProperty, value);
			}
		}
		bool? ISilverWindowContent.CanMaximize
		{
			get
			{
				// Same precedence as AutoFocusContent, but the last fallback is null, leaving the
				// decision to the wrapped window.
				object o = ReadLocalValue(CanMaximizeProperty);
				if (o == DependencyProperty.UnsetValue || !(o is bool))
				{
					if (Content is ISilverWindowContent)
						return ((ISilverWindowContent)Content).CanMaximize;
					else
						return null;
				}
				else
					return (bool)o;
			}
		}

		public bool CanResize
		{
			get
			{
				return (bool)GetValue(CanResizeProperty);
			}
			set
			{
				SetValue(CanResizeProperty, value);
			}
		}
		bool? ISilverWindowContent.CanResize
		{
			get
			{
				// Local value, then content, then null, as for CanMaximize.
				object o = ReadLocalValue(CanResizeProperty);
				if (o == DependencyProperty.UnsetValue || !(o is bool))
				{
					if (Content is ISilverWindowContent)
						return ((ISilverWindowContent)Content).CanResize;
					else
						return null;
				}
				else
					return (bool)o;
			}
		}

		public bool CanMove
		{
			get
			{
				return (bool)GetValue(CanMoveProperty);
			}
			set
			{
				SetValue(CanMoveProperty, value);
			}
		}
		bool? ISilverWindowContent.CanMove
		{
			get
			{
				object o = ReadLocalValue(CanMoveProperty);
				if (o == DependencyProperty.UnsetValue || !(o is bool))
				{
					if (Content is ISilverWindowContent)
						return ((ISilverWindowContent)Content).CanMove;
					else
						return null;
				}
				else
					return (bool)o;
			}
		}

		public bool CanClose
		{
			get
			{
				return (bool)GetValue(CanCloseProperty);
			}
			set
			{
				SetValue(CanCloseProperty, value);
			}
		}
		bool? ISilverWindowContent.CanClose
		{
			get
			{
				object o = ReadLocalValue(CanCloseProperty);
				if (o == DependencyProperty.UnsetValue || !(o is bool))
				{
					if (Content is ISilverWindowContent)
						return ((ISilverWindowContent)Content).CanClose;
					else
						return null;
				}
				else
					return (bool)o;
			}
		}
        /// <summary>
        /// A NaN dimension marks "no default size".
        /// </summary>
        private Size defaultSize = new Size(double.NaN, double.NaN);

        /// <summary>
        /// Content implementing ISilverWindowContent always wins, even over a size set here.
        /// Example: 320x250 set and plain content gives 320x250; if either side is NaN the result
        /// is null.
        /// </summary>
        public Size? DefaultWindowSize
        {
            get
            {
                if (Content is ISilverWindowContent)
                    return ((ISilverWindowContent)Content).DefaultWindowSize;
                else
                    return double.IsNaN(defaultSize.Width) || double.IsNaN(defaultSize.Height) ? null : new Size?(defaultSize);
            }
            protected set
            {
                // Null is stored as the NaN pair, so the getter reports null again.
                defaultSize = value ?? new Size(double.NaN, double.NaN);
            }
        }

        public virtual void Show()
        {
            if (window != null)
                window.Show();
        }

        /// <summary>
        /// Only assigns DialogResult, which is forwarded to the wrapped window; unlike the public
        /// Close it does not call window.Close.
        /// </summary>
        void ISilverWindow.Close(bool? dialogResult)
        {
            DialogResult = dialogResult;
        }

        /// <summary>
        /// Passes no dialog result; Closing handlers can still veto through the cancel check set up
        /// in the constructor.
        /// </summary>
        public void Close()
        {
            if (window != null)
                window.Close();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised by the dependency property callbacks and by relayed content changes.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
