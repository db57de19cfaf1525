// Stand-in for the maker's SDK native dialog (POA.POANative.DialogManager): the host shows the open dialog and answers it.
using System;
using UnityEngine;

namespace POA.POANative
{
    public class DialogManager : MonoBehaviour
    {
        public class OpenDialog
        {
            public string Title, Message;
            public string[] Buttons;
            public Action<string> OnClose;
        }

        static DialogManager current;
        OpenDialog open;

        /// <summary>The dialog waiting for an answer, or null (also null once the manager's object is destroyed).</summary>
        public static OpenDialog Open
        {
            get { return current == null ? null : current.open; }
        }

        public void Dialog(string title, string message, string button1, string button2, Action<string> onClose)
        {
            Debug.Log("[Dialog] " + title + ": " + message + " [" + button1 + "] [" + button2 + "]");
            current = this;
            open = new OpenDialog { Title = title, Message = message, Buttons = new[] { button1, button2 }, OnClose = onClose };
        }

        /// <summary>Host-facing: presses button <paramref name="index"/> (0 first, 1 second) of the open dialog; false if none is open.</summary>
        public static bool Answer(int index)
        {
            OpenDialog d = Open;
            if (d == null || index < 0 || index >= d.Buttons.Length)
            {
                return false;
            }
            Debug.Log("[Dialog] " + d.Title + " answered: " + d.Buttons[index]);
            current.open = null;
            if (d.OnClose != null)
            {
                d.OnClose(index.ToString());
            }
            return true;
        }
    }
}
