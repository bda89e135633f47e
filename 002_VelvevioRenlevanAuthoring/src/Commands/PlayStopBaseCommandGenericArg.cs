/*
 * Typed-parameter variant: it issues the shared stop request, then passes the untyped parameter on
 * to the generic base for execution.
 */
using System;

namespace Velvevio.Renlevan.Authoring.Commands {
    public class PlayStopBaseCommandGenericArg<T> : BaseCommandGenericArg<T> {
        /// <summary>
        /// Omitted delegates are passed as null to the three-argument constructor.
        /// </summary>
        public PlayStopBaseCommandGenericArg() : this(null, null) { }
        public PlayStopBaseCommandGenericArg(Action<T> execute) : this(execute, null) { }
        public PlayStopBaseCommandGenericArg(Action<T> execute, Predicate<T> can) : base(execute, can) { }

        public override void Execute(object parameter) {
            // 実演停止
            PlaySoundCommands.StopPlayCommand.Execute(null);

            base.Execute(parameter);
        }
    }
}
