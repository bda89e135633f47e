/*
 * Holds the texts and cancel-button flag that a build error or warning dialog shows. The
 * constructor fixes all four values, and afterwards only subclasses can change them.
 */
using Velvevio.Renlevan.Authoring.Commons;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    public class BuildBookErrorWarningViewModel : DialogViewModelBase
    {


        public BuildBookErrorWarningViewModel(bool isCancelVisible,string title, string headerMessage, string errorMessage)
        {
            IsCancelVisible = !isCancelVisible;
            Title = title;
            HeaderMessage = headerMessage;
            ErrorMessage = errorMessage;
        }


        public bool IsCancelVisible { get; protected set; }

        public string Title { get; protected set; }
        public string HeaderMessage { get; protected set; }
        public string ErrorMessage { get; protected set; }

    }
}
