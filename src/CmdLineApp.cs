namespace LR.App {
	using System;
	using System.IO;
	using System.Collections;

	/// <summary>
	/// base class of a command-line application: options, usage and standard streams.
	/// </summary>
	public abstract class CmdLineApp {
		/// <summary>
		/// an option that the application registered.
		/// </summary>
		class Option {
			public string LongName, Syntax, Description;
			public char ShortName;
			public bool IsSet;
		}

		// registered options, in order.
		ArrayList m_options = new ArrayList();
		// the arguments given to Enter.
		string[] m_args;
		// arguments that are no options, in order.
		protected string[] m_opttail;

		protected TextReader StdIn { get { return Console.In; } }
		protected TextWriter StdOut { get { return Console.Out; } }

		/// <summary>
		/// parses the arguments and runs the application; returns its exit code.
		/// </summary>
		public int Enter(string[] args) {
			m_args = args;
			if (!AdjustCmdLineOptions()) {
				foreach (string line in UsageLines)
					Console.Error.WriteLine(line);
				foreach (Option o in m_options)
					Console.Error.WriteLine("\t{0}\t{1}", o.Syntax, o.Description);
				return 1;
			}
			return Main();
		}

		/// <summary>
		/// registers an option that is set by -shortName or --longName.
		/// </summary>
		protected void AddCmdLineOption(string longName, char shortName, bool required,
			bool hasArgument, string value, string syntax, string description) {
			Option o = new Option();
			o.LongName = longName; o.ShortName = shortName;
			o.Syntax = syntax; o.Description = description;
			m_options.Add(o);
		}

		#region overridables

		protected virtual string[] UsageLines {
			get { return new string[0]; }
		}

		/// <summary>
		/// marks the options named by the arguments and collects the rest in m_opttail;
		/// false on an unknown option.
		/// </summary>
		protected virtual bool AdjustCmdLineOptions() {
			ArrayList tail = new ArrayList();
			foreach (string arg in m_args) {
				if (!arg.StartsWith("-")) {
					tail.Add(arg);
					continue;
				}
				Option found = null;
				foreach (Option o in m_options)
					if (arg == "-" + o.ShortName || arg == "--" + o.LongName)
						found = o;
				if (found == null) {
					Console.Error.WriteLine("unknown option '{0}'.", arg);
					return false;
				}
				found.IsSet = true;
			}
			m_opttail = (string[])tail.ToArray(typeof(string));
			return true;
		}

		/// <summary>
		/// method that is called when the application starts.
		/// </summary>
		protected abstract int Main();

		#endregion

		protected bool IsOptionSet(char shortName) {
			foreach (Option o in m_options)
				if (o.ShortName == shortName)
					return o.IsSet;
			return false;
		}

		/// <summary>
		/// prints the message and the exception's message on standard error and ends the run.
		/// </summary>
		protected void Fatal(Exception e, string format, params object[] args) {
			Console.Error.WriteLine(format, args);
			Console.Error.WriteLine(e.Message);
			Environment.Exit(1);
		}
	}
}
