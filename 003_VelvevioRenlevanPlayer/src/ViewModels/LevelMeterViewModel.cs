/*
 * Holds the peak level for the level-meter sub-window. Values are pushed in from outside, through
 * the instance that the constructor stores in WindowStateManager.
 */
using Velvevio.Renlevan.Player.Models;
using Velvevio.Renlevan.Player.Properties;

namespace Velvevio.Renlevan.Player.ViewModels
{
    /// <summary>
    /// レベルメーターのビューモデル
    /// </summary>
    public class LevelMeterViewModel : SubWindowViewModelBase
    {
        /// <summary>
        /// Registers this instance with WindowStateManager, where PlayerCommands feeds the peak level.
        /// </summary>
        public LevelMeterViewModel()
        {
            // Each new instance overwrites this shared slot.
            WindowStateManager.LevelViewModel = this;
        }

        public override string WindowTitle
        {
            get { return Resources.SubWindowLevelMeterTitle; }
        }

        protected int peakLevel = 0;
        public int PeakLevel
        {
            get { return this.peakLevel; }
            set
            {
                // A change notice is raised on every set, even when the value has not changed.
                this.peakLevel = value;
                OnPropertyChanged("PeakLevel");
            }
        }
    }
}
