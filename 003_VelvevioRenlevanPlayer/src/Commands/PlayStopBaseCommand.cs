/*
 * Wraps the base command so that each run first executes PlayerCommands.StopPlayerCommand with a
 * null parameter and then runs the wrapped action. The action is passed to the base command
 * unchanged.
 */
using Velvevio.Renlevan.Player.Commons.Types;
using Velvevio.Renlevan.Player.Models;
using Velvevio.Renlevan.Player.ViewModels;
using Velvevio.Renlevan.Player.Views;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Velvevio.Renlevan.Player.Commands
{
    /// <summary>特別！停止と共に処理を行いませんがそんなこと無いコマンドです</summary>
    public class PlayStopBaseCommand : BaseCommand
    {
        /// <summary>
        /// Builds a command with neither an action nor a can-check.
        /// </summary>
        public PlayStopBaseCommand() : this(null, null) { }

        public PlayStopBaseCommand(SimpleAction execute, Predicate<object> can = null) : base(execute, can) { }

        /// <summary>
        /// Stopping comes before base.Execute, so the action always runs with playback already told
        /// to stop.
        /// </summary>
        public override void Execute(object parameter)
        {
            PlayerCommands.StopPlayerCommand.Execute(null);
            base.Execute(parameter);
        }
    }
}
