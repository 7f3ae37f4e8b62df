/*
 * An Entry that adds a bindable ReturnType, defaulting to Done, and its own Completed event raised
 * only through InvokeCompleted.
 */
using System;
using LormeNix.ManagementMobile.Common;
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.Views.Controls
{
    public class EntryExt : Entry
    {
		/// <summary>
		/// Hides the base Entry.Completed, so handlers attached through an EntryExt reference hear
		/// only InvokeCompleted.
		/// </summary>
		public new event EventHandler Completed; 
		public EntryExt()
        {
        }

		public static readonly BindableProperty ReturnTypeProperty = BindableProperty.Create(
		  propertyName: "ReturnType",
		  returnType: typeof(KeyboardReturnType),
		  declaringType: typeof(EntryExt),
		  defaultValue: KeyboardReturnType.Done);

		public KeyboardReturnType ReturnType
		{
			get { return (KeyboardReturnType)GetValue(ReturnTypeProperty); }
			set { SetValue(ReturnTypeProperty, value); }
		}

		/// <summary>
		/// Raises the hiding Completed event with this entry as sender and null event args.
		/// </summary>
		public void InvokeCompleted()
		{
			if (Completed != null)
				Completed(this, null);
		}

    }
}
