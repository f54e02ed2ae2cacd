namespace Shell.NET.Tee {
	using System;
	using System.IO;
	using System.Collections;
	using LR;
	using LR.App;

	class NamespaceDoc {}

	/// <summary>
	/// encapsulates a tee command with options and file arguments.
	/// </summary>
	public class App : CmdLineApp {
		// optional: -a (append)
		bool m_optAppend;

		[STAThread]
		static void Main(string[] args) {
			CmdLineApp app = new App();
			// the process exit code is whatever enter returns.
			Environment.Exit(app.Enter(args));
		}

		protected App() {
			AddCmdLineOption("append", 'a', false, false, "true",
				"-a", "append to output files.");
		}

		#region CmdLineApp overrides

		protected override string[] UsageLines {
			get {
				return new string[] {
					"usage: Tee [options] filename*"
				};
			}
		}

		protected override bool AdjustCmdLineOptions() {
			if (!base.AdjustCmdLineOptions())
				return false;

			// no checks required.
			m_optAppend = IsOptionSet('a');
			return true;
		}

		/// <summary>
		/// method that is called when the application starts.
		/// </summary>
		protected override int Main() {
			// find input
			//
			// this is all we need if StdIn is redirected.
			// if arguments are specified, they are expected
			// to be file names. the streams to the respective
			// files need to be constructed and opened here.
			
			// all output streams (tail files).
			ArrayList outputs = new ArrayList();

			// since we do not expect any source argument (files are
			// not read) the tail is our list of file names (name*).
			if (m_opttail != null && m_opttail.Length > 0) {
				foreach (string s in m_opttail) {
					try {
						// all files are opened before any input is read; the second argument
						// appends when true and truncates when false.
						outputs.Add(new System.IO.StreamWriter(s,
							m_optAppend));
					} catch (DirectoryNotFoundException e) {
						Fatal(e, "File '{0}' cannot be opened!", s);
					} catch (IOException e) {
						Fatal(e, "File '{0}' cannot be opened!", s);
					}
				}
			}

			// do the actual tee'ing.
			Tee(outputs);

			// close all output files (if there are any).
			foreach (TextWriter tw in outputs)
				tw.Close();

			return 0;
		}
		#endregion

		#region utility functions

		void Tee(ArrayList outputs) {
			// perform the actual tee'ing here.
			int ch;
			// read returns -1 only at end of input; the cast to char happens after this check,
			// since -1 is no character.
			while ((ch = StdIn.Read()) != -1) {
				// write to the standard output.
				StdOut.Write((char)ch);

				// write to all tee'd outputs.
				foreach (TextWriter os in outputs) {
					// flushing after every character keeps each file as current as the console
					// output; not after the first half of a surrogate pair, which can't be encoded alone.
					os.Write((char)ch); if (!char.IsHighSurrogate((char)ch)) os.Flush();
				}
			}
		}

		#endregion
	}
}
