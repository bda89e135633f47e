/*
 * Carries an ExecuteErrorType and optional detail text for a failed command. Message always
 * returns the same resource text, so the type and detail show only through the properties or
 * ToString.
 */
using Velvevio.Renlevan.Authoring.Properties;
using System;
using System.Text;

namespace Velvevio.Renlevan.Authoring.Commands {
	public class CommandExecuteException : Exception {
		public CommandExecuteException(ExecuteErrorType type)
			: this(type, null) {

		}

		public CommandExecuteException(ExecuteErrorType type, string detailInfo) {
			this.ErrorType = type;
			this.DetailInfo = detailInfo;
		}

		public ExecuteErrorType ErrorType { get; protected set; }
		public string DetailInfo { get; protected set; }
		public object ErrorData { get; set; }
		public override string Message {
			get { return Resources.CommandExecuteExceptionMessage; }
		}

		public override string ToString() {
			StringBuilder builder = new StringBuilder();
			builder.AppendLine(base.ToString());
			builder.AppendLine("ErrorType:" + this.ErrorType.ToString());
			// The detail line is left out when no detail was given, for example when the
			// one-argument constructor passes null.
			if (this.DetailInfo != null) {
				builder.AppendLine("DetailParameter:" + this.DetailInfo);
			}
			return builder.ToString();
		}
	}
}
