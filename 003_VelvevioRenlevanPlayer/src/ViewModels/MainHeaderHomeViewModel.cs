/*
 * Backs the volume and speed sliders. Each property keeps the slider's double, sends it to the
 * matching PlayerCommands command as a rounded int, and then raises its change notice. The
 * constructor reads the saved settings straight into the fields, so the setters do not run.
 */
using Velvevio.Renlevan.Player.Commands;
using Velvevio.Renlevan.Player.Properties;

namespace Velvevio.Renlevan.Player.ViewModels
{
    /// <summary>
    /// リボン「ホーム」タブのビューモデル（音量・速度スライダー）
    /// </summary>
    public class MainHeaderHomeViewModel : ViewModelBase
    {
        /// <summary>
        /// 保存された音量・速度で始め、速度はプレイヤーに渡す（音量は発声ごとに渡される）
        /// </summary>
        public MainHeaderHomeViewModel()
        {
            this.playVolume = Settings.Default.UserVolumeValue;
            this.playSpeed = Settings.Default.UserSpeedValue;
            // The fields are assigned directly above, so no speed reaches the player until this
            // call.
            PlayerCommands.SpeedChangeCommand.Execute((int)this.playSpeed);
        }

        protected double playVolume;
        /// <summary>
        /// 再生音量
        /// </summary>
        public double PlayVolume
        {
            get
            {
                return this.playVolume;
            }
            set
            {
                this.playVolume = value;
                // Math.Round uses banker's rounding by default: 2.5 sends 2 and 3.5 sends 4.
                PlayerCommands.VolumeChangeCommand.Execute((int)System.Math.Round(value));
                OnPropertyChanged("PlayVolume");
            }
        }

        protected double playSpeed;
        /// <summary>
        /// 再生速度
        /// </summary>
        public double PlaySpeed
        {
            get
            {
                return this.playSpeed;
            }
            set
            {
                this.playSpeed = value;
                PlayerCommands.SpeedChangeCommand.Execute((int)System.Math.Round(value));
                OnPropertyChanged("PlaySpeed");
            }
        }
    }
}
