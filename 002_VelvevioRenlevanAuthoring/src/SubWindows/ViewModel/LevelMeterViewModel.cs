/*
 * Level meter view model: it registers itself with WindowStateManager when constructed and exposes
 * a peak level. Every assignment to PeakLevel raises a change notification, even when the value is
 * unchanged.
 */
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.SubWindows.ViewModel
{
    public class LevelMeterViewModel : SubWindowViewModelBase
    {

        public LevelMeterViewModel()
        {
            WindowStateManager.LevelViewModel = this;
        }

        public override string WindowTitle
        {
            get { return Resources.SubWindowLevelMeterTitle; }
        }

        #region ViewModel Propety
        protected int peakLevel = 0;
        public int PeakLevel
        {
            get { return this.peakLevel; }
            set
            {
                this.peakLevel = value;
                OnPropertyChanged("PeakLevel");
            }
        }
        #endregion
    }
}
