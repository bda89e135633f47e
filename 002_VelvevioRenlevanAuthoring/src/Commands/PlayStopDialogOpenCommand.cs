/*
 * Dialog-opening command that issues the shared stop-playback request before the base class opens
 * the dialog.
 */
using System;

namespace Velvevio.Renlevan.Authoring.Commands {
    /// <summary>
    /// 実演を強制停止するDialogOpenCommand
    /// </summary>
    public class PlayStopDialogOpenCommand : DialogOpenCommand {
        /// <summary>
        /// Without a predicate, null is passed as the can-execute check.
        /// </summary>
        public PlayStopDialogOpenCommand(Type dialog, Type vm) :
            base(dialog, vm, null) { }

        public PlayStopDialogOpenCommand(Type dialog, Type vm, Predicate<object> can) :
            base(dialog, vm, can) { }

        /// <summary>
        /// The modeless flag is forwarded unchanged to the base dialog command.
        /// </summary>
        public PlayStopDialogOpenCommand(Type dialog, Type vm, Predicate<object> can, bool modeless) :
            base(dialog, vm, can, modeless) { }

        public override void Execute(object parameter) {
            // 実演停止
            PlaySoundCommands.StopPlayCommand.Execute(null);

            base.Execute(parameter);
        }
    }
}
