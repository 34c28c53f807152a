/*
 * View model for one piece of disclaimer text: plain text, optional hyperlink text with the
 * command run when it is clicked, and a line-break flag. The two text setters raise change
 * notification through the base class only when the value really changes. AddLineBreak and
 * HyperlinkCommand are stored without notification, so changes to them after binding are not
 * announced.
 */
using System;
using System.Runtime.CompilerServices;
using Core.Lib.ViewModel;
using Microsoft.Practices.Prism.Commands;

namespace Core.UserControls.DisclaimerDialogServices
{
	public class Paragraph : BaseViewModel
	{
		private string hyperlinkText;

		private string plainText;

		private bool addLineBreak;

		private DelegateCommand hyperlinkCommand;

		public string HyperlinkText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.hyperlinkText;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Ordinal comparison counts strings that differ only in case as different, and two
				// nulls as equal, so setting null again raises nothing.
				if (string.Equals(this.hyperlinkText, value, StringComparison.Ordinal))
				{
					return;
				}
				this.hyperlinkText = value;
				base.NotifyPropertyChanged("HyperlinkText");
			}
		}

		public string PlainText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.plainText;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (string.Equals(this.plainText, value, StringComparison.Ordinal))
				{
					return;
				}
				this.plainText = value;
				base.NotifyPropertyChanged("PlainText");
			}
		}

		public bool AddLineBreak
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.addLineBreak;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.addLineBreak = value;
			}
		}

		public DelegateCommand HyperlinkCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.hyperlinkCommand;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.hyperlinkCommand = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Paragraph()
		{
		}
	}
}
