/*
 * Generic form of the stop-then-run command. Each Execute first runs
 * PlayerCommands.StopPlayerCommand with a null parameter and then passes the same parameter on to
 * BaseCommandGenericArg<T>. That base class receives the typed action and the optional can-check.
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
    /// <summary>
    /// 特別！停止と共に処理を行いませんがそんなこと無いコマンドです
    /// </summary>
    public class PlayStopBaseCommandGenericArg<T> : BaseCommandGenericArg<T>
    {
        /// <summary>
        /// Builds a command with neither an action nor a can-check.
        /// </summary>
        public PlayStopBaseCommandGenericArg() : this(null, null) { }

        public PlayStopBaseCommandGenericArg(Action<T> execute, Predicate<T> can = null)
            : base(execute, can) { }

        /// <summary>
        /// The stop runs even though the parameter is typed only when the base class handles it.
        /// </summary>
        public override void Execute(object parameter)
        {
            PlayerCommands.StopPlayerCommand.Execute(null);
            base.Execute(parameter);
        }
    }
}
