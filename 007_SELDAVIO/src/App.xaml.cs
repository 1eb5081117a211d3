/*
 * Collects document paths from the command line and activation data, then enforces one running
 * instance per user unless configuration allows several. A second instance hands its paths to the
 * first over a named pipe and exits from the constructor, so it never reaches startup. The first
 * instance keeps a named mutex and runs a pipe server thread whose requests open or focus
 * documents through the services. App_Startup sets up logging, services and the theme, then passes
 * the collected paths to the application entry point. OnExit calls ProcessMonitor.Exit before
 * releasing the mutex.
 */
using Seldavio.Document.Model;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.Schema;
using Seldavio.Globalization.Tools;
using Seldavio.Licenses;
using Seldavio.Printing.DevExpressPdf;
using Seldavio.Services;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Configuration;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.WorkInProgress;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.ClientStatus;
using Seldavio.UI.Wpf.LogViewer;
using Seldavio.UI.Wpf.StartPage;

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Security.Principal;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace Seldavio
{
	public partial class App
	{
		private static readonly ILogger logger = Logger.GetLogger<App>();

		/// <summary>
		/// TerminateCurrentProcess is returned when another instance already owns the mutex and has
		/// been sent this process's file list.
		/// </summary>
		private enum InitResult { Success, TerminateCurrentProcess }

		/// <summary>
		/// Holds only arguments that name existing files, either as given or resolved from a URI;
		/// this list is later handed to the entry point.
		/// </summary>
		private readonly IReadOnlyList<string> commandLineFiles;
		private readonly bool allowMultipleInstances;

		/// <summary>
		/// Set only when single-instance mode is enforced and stays null otherwise, which is why
		/// OnExit uses the null-conditional call.
		/// </summary>
		private System.Threading.Mutex Mutex;


		public App()
		{
			try
			{
				allowMultipleInstances = RuntimeConfigurationManager.Instance.AllowMultipleInstances();

				IReadOnlyList<string> commandLineArguments = Environment.GetCommandLineArgs().EnsureList();

				// Each argument is logged in quotes so that empty or whitespace arguments remain
				// visible; a null item is logged as the word null.
				foreach (var wi in commandLineArguments.WithIndex())
				{
					var q = wi.Item == null ? "null" : "\"" + wi.Item + "\"";
					logger.Info($"Command line arg[{wi.Index}]={q}");
				}

				// The null-conditional chain falls back to an empty array when any link is null,
				// so the merge below always has two sequences.
				IReadOnlyList<string> activationData = AppDomain
					.CurrentDomain?.SetupInformation?.ActivationArguments?.ActivationData.EnsureList()
					?? EmptyArray<string>.Value;

				foreach (var wi in activationData.WithIndex())
				{
					var q = wi.Item == null ? "null" : "\"" + wi.Item + "\"";
					logger.Info($"Activation data[{wi.Index}]={q}");
				}

				var filenames = new List<string>();
				var others = new List<string>();

				// Duplicates across both sources are dropped ignoring case, and .exe entries are
				// excluded so the program path, which is the first command-line element, is never
				// taken as a document.
				IEnumerable<string> arguments = commandLineArguments.Concat(activationData).Distinct(StringComparer.OrdinalIgnoreCase)
					// Lägg inte till .exe-filer i filnamnslistan.
					.Where((x) => !x.EndsWith(".exe", StringComparison.OrdinalIgnoreCase));
				foreach (string arg in arguments)
				{
					// en <filename> och inte en flagga
					if (File.Exists(arg))
					{
						filenames.Add(arg);
						continue;
					}
					Uri uri;
					string s = Uri.TryCreate(arg, UriKind.Absolute, out uri) ? Path.GetFullPath(uri.LocalPath) : null;
					if (s != null && File.Exists(s))
					{
						filenames.Add(s);
					}
					else
					{
						others.Add(arg);
					}
				}

				commandLineFiles = filenames;

				// This runs inside the constructor, before Startup, so a second instance exits
				// before any services or windows are created.
				var iresult = InitializeInstance(commandLineFiles);
				if (iresult == InitResult.TerminateCurrentProcess)
				{
					Environment.Exit(0);
				}
			}
			catch (Exception error)
			{
				// Any failure while building the instance ends the process with exit code 0.
				logger.Fatal("Cannot create App instance", error);
				Environment.Exit(0);
			}
		}

		/// <summary>
		/// Marking the exception handled keeps WPF from terminating the application; the exception
		/// is then passed to the shared handler.
		/// </summary>
		private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			// Process unhandled exception

			// Prevent default unhandled exception processing
			try { e.Handled = true; } catch { }


			DispatcherExceptionHandler.HandleException(e.Exception);
		}

		protected override void OnExit(ExitEventArgs e)
		{
			ProcessMonitor.Exit();

			base.OnExit(e);

			// ReleaseMutex throws unless the calling thread owns the mutex; it was acquired in the
			// constructor on the thread that runs the application, and OnExit runs on that thread
			// as well.
			Mutex?.ReleaseMutex();
			GC.KeepAlive(Mutex);
		}

		private void App_Startup(object sender, StartupEventArgs e)
		{
			// When the LOGWINDOW setting exists, a log viewer opens at the level it names; an
			// unparsable value falls back to Error, and one test entry is written for every level.
			var x = RuntimeConfigurationManager.Instance.TryGet("LOGWINDOW");
			if (x.Success)
			{
				LogLevel logLevel;

				if (!Enum.TryParse(x.Value ?? string.Empty, true, out logLevel))
				{
					logLevel = LogLevel.Error;
				}

				var f = new FormLogViewer(logLevel);
				f.Show();

				foreach (var level in Enum.GetValues(typeof(LogLevel)))
				{
					logger.Append((LogLevel)level, "Testing log level: " + level, null);
				}
			}

			logger.Info("Starting up " + GetType().Assembly.GetName().Version);

			FixLater.Question("Why is this heare? What is the memory leak?");
			new HwndSource(default(HwndSourceParameters));

			logger.Info("Initialize services");
			// Services must be initialised here, before any SeldavioServices.Get call in this
			// method.
			SeldavioServices.Init(new[] {
					typeof(RiskItemsSchemaManager).Assembly,
					typeof(IUserMetaService).Assembly,
					typeof(Seldavio.Data.Contract.IImmutableDataReader).Assembly,
					typeof(ILicenseService).Assembly,
					typeof(LanguageUtil).Assembly,
					typeof(DevExpressPdfFactory).Assembly
				},
				new[] {
					FileRuntimeConfigurationProvider.Instance
				});

			DevExpressUtils.UseLegacyDefaultTheme();

			// The entry point receives the file list through StartupParameters, whose Exit ends
			// the process with code 0.
			IApplicationEntryPoint appStartup = SeldavioServices.Get<IApplicationEntryPoint>();
			var startupArgs = new StartupParameters(commandLineFiles);
			appStartup.StartApplication(startupArgs);
		}

		protected override void OnSessionEnding(SessionEndingCancelEventArgs e)
		{
			// When the Windows session ends, the exit point is called with true before WPF's own
			// session-ending handling.
			SeldavioServices.Get<IApplicationExitPoint>().Exit(new ApplicationExitParameters(true));
			base.OnSessionEnding(e);
		}

		private sealed class StartupParameters : IApplicationStartupParameters
		{
			private IReadOnlyList<string> commandLineFiles;

			public StartupParameters(IReadOnlyList<string> commandLineArguments)
			{
				commandLineFiles = commandLineArguments;
			}

			IReadOnlyList<string> IApplicationStartupParameters.CommandLineFiles => commandLineFiles;

			void IApplicationStartupParameters.Exit() => Environment.Exit(0);
		}


		private SingleInstance singleInstance;

		/// <summary>
		/// Returns Success without creating a mutex or pipe when multiple instances are allowed;
		/// otherwise WaitOne with a zero timeout tries to take the mutex without blocking.
		/// </summary>
		private InitResult InitializeInstance(IReadOnlyList<string> commandLineFilenames)
		{
			if (allowMultipleInstances)
			{
				return InitResult.Success;
			}

			Mutex = new System.Threading.Mutex(false, "SELDAVIO4 Single-Instance");
			logger.Debug("Checking for single instance");

			// Mutex existed
			if (!Mutex.WaitOne(0, false))
			{
				logger.Debug("Not the only instance");
				var sclient = new SingleInstance();

				// Paths are joined with newlines because the server splits on them; with no files
				// the string is empty, and the server ignores whitespace-only text, so the second
				// instance simply exits.
				string s = string.Join("\n", commandLineFilenames);

				try
				{
					// Write returns false when no server accepts within 300 ms; the result is not
					// checked and the process terminates either way.
					sclient.Write(s, 300);
				}
				catch (IOException exception)
				{
					logger.Fatal("Error when checking whether previous program instance exists", exception);
				}

				return InitResult.TerminateCurrentProcess;
			}

			logger.Debug("Seems to be the only instance");
			singleInstance = new SingleInstance();
			singleInstance.StartServer();
			// The exit action stops the pipe server.
			ProcessMonitor.AddOnExitAction(() =>
			   {
				   singleInstance?.StopServer();
			   },
			   Int32.MaxValue);
			// This handler runs on the pipe server thread and is reached only when the received
			// list has entries.
			singleInstance.RequestOpenFiles += (filesToOpen) =>
			{
				if (!filesToOpen.IsNullOrEmpty())
				{
					var docs = SeldavioServices.Get<IDocumentService>().ResolveStartupArgument(filesToOpen);
					SeldavioServices.Get<IEditorWindowService>().FocusOrOpen(docs);
				}
			};

			return InitResult.Success;
		}

		/// <summary>
		/// Exchanges one message per connection over a per-user named pipe; the server thread reads
		/// a connection until the client closes it, and EXIT ends the loop.
		/// </summary>
		private sealed class SingleInstance
		{
			private static readonly ILogger logger = Logger.GetLogger<SingleInstance>();

			public string namedPipeName;

			private const string EXIT = "!!__EXIT__!!";

			private bool isRunning;

			private System.Threading.Thread thread;

			public event System.Action<string[]> RequestOpenFiles;


			public SingleInstance()
			{
				var identity = WindowsIdentity.GetCurrent();
				// Adding the user's SID to the pipe name means instances run by different users on
				// one machine do not find each other.
				namedPipeName = "SELDAVIO4_SINGLE_INSTANCE-" + identity.User;
			}

			[FixLater("Disabled for testing")]
			public void StartServer()
			{
				// Each pass creates a new server stream, blocks until a client connects, and reads
				// until that client closes its end.
				thread = new System.Threading.Thread((pipeName) =>
				{
					isRunning = true;

					try
					{
						while (isRunning)
						{
							string text;
							using (var server = new NamedPipeServerStream(pipeName as string))
							{
								// Wait for the connection
								server.WaitForConnection();
								using (var sr = new StreamReader(server))
								{
									// Read the request from the client. 
									text = sr.ReadToEnd();
								}
							}

							if (text == EXIT)
							{
								break;
							}

							if (text != null && text.Trim().Length > 0)
							{
								var split = text.Split('\n');
								RequestOpenFiles?.Invoke(split);
							}
						}
					}
					catch (IOException error)
					{
						// An IOException ends the loop for good, so later requests from other
						// instances are no longer received.
						logger.Error("IOError in SingleInstance server. Aborted. ", error);
						isRunning = false;
					}
				});
				thread.Start(namedPipeName);
			}

			public void StopServer()
			{
				isRunning = false;
				// The loop blocks in WaitForConnection and would not notice the flag alone;
				// sending EXIT lets it wake and break, and the short sleep gives it time to do so.
				Write(EXIT);
				System.Threading.Thread.Sleep(30);
			}

			[FixLater("Disabled for testing")]
			public bool Write(string text, int connectTimeout = 300)
			{
				// Disposing the writer and then the client closes the pipe, which is what lets the
				// server's ReadToEnd return.
				using (var client = new NamedPipeClientStream(namedPipeName))
				{
					try
					{
						client.Connect(connectTimeout);
						if (!client.IsConnected)
						{
							return false;
						}
					}
					catch (Exception) { return false; }

					using (var sw = new StreamWriter(client))
					{
						sw.Write(text);
						sw.Flush();
					}
				}
				return true;
			}
		}
	}
}
