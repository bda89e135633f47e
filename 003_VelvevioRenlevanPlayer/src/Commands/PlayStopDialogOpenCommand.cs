/*
 * Opens a dialog the way DialogOpenCommand does, but each Execute first runs
 * PlayerCommands.StopPlayerCommand with a null parameter.
 */
using System;

namespace Velvevio.Renlevan.Player.Commands
{
    /// <summary>特別！停止と共に処理を行いませんがそんなこと無いコマンドです</summary>
    public class PlayStopDialogOpenCommand : DialogOpenCommand
    {
        /// <summary>
        /// Passes a null can-check to the base constructor.
        /// </summary>
        public PlayStopDialogOpenCommand(Type dialog, Type vm) : base(dialog, vm, null) { }

        public PlayStopDialogOpenCommand(Type dialog, Type vm, Predicate<object> can)
            : base(dialog, vm, can) { }

        /// <summary>
        /// Stop first, then open, so playback is halted before the dialog appears.
        /// </summary>
        public override void Execute(object parameter)
        {
            PlayerCommands.StopPlayerCommand.Execute(null);
            base.Execute(parameter);
        }
    }
}
