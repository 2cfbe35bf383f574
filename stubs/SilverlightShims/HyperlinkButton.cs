// Stand-in for Silverlight's HyperlinkButton, which WPF lacks: a button that opens NavigateUri when clicked.
using System;
using System.Diagnostics;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows.Controls")]

namespace System.Windows.Controls
{
	public class HyperlinkButton : ButtonBase
	{
		public Uri NavigateUri { get; set; }

		public string TargetName { get; set; }

		protected override void OnClick()
		{
			base.OnClick();
			if (NavigateUri != null && NavigateUri.IsAbsoluteUri)
				Process.Start(NavigateUri.AbsoluteUri);
		}
	}
}
