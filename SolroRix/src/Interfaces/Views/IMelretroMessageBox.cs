/*
 * Message box contract: the overload that takes button captions returns a bool answer, while the
 * plain one only shows the message and icon.
 */
using SolroRix.Models;

namespace SolroRix.Interfaces.Views
{
    public interface IMelretroMessageBox
    {
        void ShowWindow(string message, MelretroMessageBoxIcon icon);

        bool ShowWindow(string message, MelretroMessageBoxIcon icon, MelretroMessageBoxButtonCaption buttonCaption);

        void HideWindow();

        void CloseWindow();
    }
}
