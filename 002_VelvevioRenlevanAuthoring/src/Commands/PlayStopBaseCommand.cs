/*
 * Command that first issues the shared stop-playback request and only then runs the action
 * supplied through the base command.
 */
using System;

namespace Velvevio.Renlevan.Authoring.Commands {
    public class PlayStopBaseCommand : BaseCommand {
        public PlayStopBaseCommand() : base(null, null) { }
        public PlayStopBaseCommand(SimpleAction execute, Predicate<object> can) : base(execute, can) { }

        public override void Execute(object parameter) {
            // 実演停止
            PlaySoundCommands.StopPlayCommand.Execute(null);

            // The base action runs only after the stop request has been issued.
            base.Execute(parameter);
        }
    }
}
