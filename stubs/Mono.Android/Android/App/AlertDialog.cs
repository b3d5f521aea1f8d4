// Stand-in for Android.App.AlertDialog (Mono.Android): a shown dialog is listed in the host's
// screen dump, and AndroidHost.PressDialogButton presses one of its buttons.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.App
{
    /// <summary>
    /// A dialog with a title, a message and buttons.
    /// </summary>
    public class AlertDialog : Java.Lang.Object
    {
        internal string Title { get; private set; }

        internal string Message { get; private set; }

        internal List<Button> Buttons { get; } = new List<Button>();

        public void Show()
        {
            AndroidHost.Current.ShowDialog(this);
        }

        internal sealed class Button
        {
            public string Text;
            public int Which;
            public EventHandler<DialogClickEventArgs> Handler;
        }

        /// <summary>
        /// Collects the dialog's parts; Show creates and shows it.
        /// </summary>
        public class Builder : Java.Lang.Object
        {
            private readonly AlertDialog m_oDialog = new AlertDialog();

            public Builder(Context oContext)
            {
            }

            public Builder SetTitle(string sTitle)
            {
                m_oDialog.Title = sTitle;
                return this;
            }

            public Builder SetMessage(string sMessage)
            {
                m_oDialog.Message = sMessage;
                return this;
            }

            public Builder SetPositiveButton(string sText, EventHandler<DialogClickEventArgs> fnHandler)
            {
                m_oDialog.Buttons.Add(new Button { Text = sText, Which = -1, Handler = fnHandler });
                return this;
            }

            public Builder SetNegativeButton(string sText, EventHandler<DialogClickEventArgs> fnHandler)
            {
                m_oDialog.Buttons.Add(new Button { Text = sText, Which = -2, Handler = fnHandler });
                return this;
            }

            public AlertDialog Show()
            {
                m_oDialog.Show();
                return m_oDialog;
            }
        }
    }
}
