/*
 * Runs one or more external processes on a background worker while a modal cancel dialog is shown,
 * and sends their captured output to the provider's output window and logger. RunWorker starts the
 * worker and then shows the dialog. DoWork runs each parameter's main application and then its
 * post-run applications, one at a time. Every process fills the same two buffers, which are
 * cleared when a process starts and printed before the next one runs. The completed handler reads
 * the outcome from e.Result, prints the last output and then calls RunPhase unless the run was
 * cancelled.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Intel.Misc.Utilities;

namespace Intel.CommonTools {
    using DialogResult = System.Windows.Forms.DialogResult;

   internal class AppRunHelper : IDisposable {
      BackgroundWorker backgroundWorker;
      public CancelDialog ProgressDialog { get; private set; }
      /// <summary>
      /// Filled from thread-pool threads by the output events and read on the main thread by
      /// PrintOutputAsync; the error buffer works the same way.
      /// </summary>
      StringBuilder standardOutputBuffer;
      StringBuilder standardErrorBuffer; 
      DataProvider provider;
      internal AppRunHelper(IDataProvider provider) {
         // The provider must be a DataProvider; otherwise this field is null and every member that
         // uses it fails.
         this.provider = provider as DataProvider;
         ProgressDialog = new CancelDialog();
         standardErrorBuffer = new StringBuilder();
         standardOutputBuffer = new StringBuilder();
      }

      /// <summary>
      /// The parameter is either one AppRunParam or an array of them; any other value makes DoWork
      /// return without running anything.
      /// </summary>
      internal void RunWorker(object parameter) {
         backgroundWorker = new BackgroundWorker();
         backgroundWorker.WorkerSupportsCancellation = true;
         backgroundWorker.DoWork += new DoWorkEventHandler(AppWorker_DoWork);
         backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Worker_RunWorkerCompleted);
         backgroundWorker.RunWorkerAsync(parameter);
         // The worker is started first, so the processes run while the dialog is up.
         ShowCancelDialog();
      }

      void AppWorker_DoWork(object sender, DoWorkEventArgs e) {
          bool exitByException = false;
          AppRunParam[] args = null;
          if (e.Argument is AppRunParam[] arr) {
              args = arr;
          }
          else if (e.Argument is AppRunParam single) {
              args = new[] { single };
          }
          // With no parameters e.Result stays null, so the completed handler prints nothing but
          // still calls RunPhase.
          if (args == null || args.Length == 0) return;

          foreach ((var data, var checkExitCode, var launchInfo) in args) {
              // The previous application's output is printed before the next run clears the buffers.
              if (e.Result != null) ThreadHelper.JoinableTaskFactory.Run(PrintOutputAsync);
              // The main application's environment is copied here so its post-run applications get
              // the same settings.
              var settings = new StringDictionary();
              launchInfo.SetEnvironment(settings);

              var projectDir = launchInfo.ProjectDir;
              // Index 0 holds the exit-code flag and index 1 an optional message; the completed
              // handler reads only index 1.
              e.Result = new object[] { checkExitCode, null };

              var worker = sender as BackgroundWorker;
              using (Process app = new Process()) {
                  app.StartInfo.SetLaunchInfo(launchInfo);
                  DoWorkInternal(app, worker, e, checkExitCode, out exitByException);
              }

              // An error stops all remaining parameters, while cancellation is handled by the
              // early return in DoWorkInternal.
              if (exitByException) break;

              foreach (var appData in data.PostRunApps) {
                  // Prints the previous process's output, because DoWorkInternal clears the
                  // buffers before starting the next process.
                  ThreadHelper.JoinableTaskFactory.Run(PrintOutputAsync);
                  var postLaunchInfo = new LaunchInfo(projectDir, settings, appData);
                  using (Process app = new Process()) {
                      app.StartInfo.SetLaunchInfo(postLaunchInfo);
                      DoWorkInternal(app, worker, e, checkExitCode, out exitByException);
                  }
                  // This break leaves only the post-run loop, and the outer loop goes on to the
                  // next parameter.
                  if (exitByException) break;
              }
          }
      }
      void DoWorkInternal(Process app, BackgroundWorker worker, DoWorkEventArgs e, bool needToCheckExitCode, out bool exitByException) {
         exitByException = false;
         // Without a worker nothing is started, and exitByException stays false.
         if (worker == null) return;

         if (worker.CancellationPending) {
            e.Cancel = true;
            return;
         }

         // Puts the message in e.Result for the completed handler and also on the provider, with a
         // system error code.
         Action<Exception> displayError = (ex) => {
            (e.Result as object[])[1] = ex.Message;
            provider.ErrorMessage = ex.Message;
            provider.ErrorCode = ProfilerErrorResult.SystemError;
         };

         app.OutputDataReceived += new DataReceivedEventHandler(app_OutputDataReceived);
         app.ErrorDataReceived += new DataReceivedEventHandler(app_ErrorDataReceived);

         // Setting Length to zero empties each buffer so it holds only this process's output.
         standardOutputBuffer.Length = 0;
         standardErrorBuffer.Length = 0;        

         try {
            app.Start();
            // The asynchronous reads must begin after Start, or no output events are raised.
            app.BeginOutputReadLine();
            app.BeginErrorReadLine();

            // Polls every 100 ms so that a cancel request is noticed while the process runs.
            while (!app.WaitForExit(100)) {
               if (worker.CancellationPending) {
                  // Kill can throw if the process has already exited or cannot be ended; either
                  // way the code then waits for it to finish.
                  try { app.Kill(); }
                  catch (Win32Exception) { }
                  catch (InvalidOperationException) { }

                  app.WaitForExit();
                  e.Cancel = true;
                  return;
               }
            }
            // The wait without a limit also waits for the redirected output to reach the buffers.
            app.WaitForExit();
            provider.ExitCode = app.ExitCode;

            // A process that used no CPU time and returned this exit code is treated as one that
            // could not start; the throw is caught below and reported as an error.
            if (app.TotalProcessorTime == TimeSpan.Zero || app.UserProcessorTime == TimeSpan.Zero) {
                if ((uint)app.ExitCode == IDEConstants.ProgramCannotStartMissingDll) {
                    exitByException = true;
                    throw new Win32Exception(string.Format(CultureInfo.CurrentCulture, Resources.ERR_DLL_MISSING));
                }
            }

            // With checking on, a non-zero code such as 3 only becomes the message APP_EXITED with
            // 3 and the run continues. With checking off, it throws ERR_EXIT_CODE with the file
            // name and 3, which stops the sequence.
            if (needToCheckExitCode) {
               if (exitByException == false && provider.ExitCode != 0) {
                  (e.Result as object[])[1] = string.Format(CultureInfo.CurrentCulture, Resources.APP_EXITED, provider.ExitCode);
               }
            }
            else {
               if (provider.ExitCode != 0)
                  throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ERR_EXIT_CODE, app.StartInfo.FileName, provider.ExitCode));
            }
         }
         catch (Win32Exception ex) {
            displayError(ex);
            exitByException = true;
         }
         catch (InvalidOperationException ex) {
            displayError(ex);
            exitByException = true;
         }

         // A cancel request that arrived while the process was finishing still marks the work as
         // cancelled.
         if (worker.CancellationPending) {
            e.Cancel = true;
            return;
         }
      }

      /// <summary>
      /// Switches to the main thread and writes stderr lines first, then stdout lines, to the
      /// output window and the logger. A buffer that is empty or only whitespace is skipped.
      /// Callers on the worker thread block in Run until the writing is done.
      /// </summary>
      async Task PrintOutputAsync() {
         await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
         if (!string.IsNullOrWhiteSpace(standardErrorBuffer.ToString())) {
            using (var errorsReader = new StringReader(standardErrorBuffer.ToString())) {
               string line;
               while ((line = await errorsReader.ReadLineAsync()) != null) {
                  ErrorHandler.ThrowOnFailure(provider.OutputWindow.OutputString(line + Environment.NewLine));
                  provider.Logger.LogMessage(line, false);
                  
               }
            }
         }

         if (!string.IsNullOrWhiteSpace(standardOutputBuffer.ToString())) {
            using (var outputReader = new StringReader(standardOutputBuffer.ToString())) {
               string line;
               while ((line = await outputReader.ReadLineAsync()) != null) {
                  ErrorHandler.ThrowOnFailure(provider.OutputWindow.OutputString(line + Environment.NewLine));
                  provider.Logger.LogMessage(line, false);
               }
            }
         }
      }      

      void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
         ThreadHelper.ThrowIfNotOnUIThread(nameof(Worker_RunWorkerCompleted));      

         // When the run was cancelled the result is ignored, so nothing is printed and RunPhase is
         // skipped.
         object[] arguments = e.Cancelled ? null : e.Result as object[];
         if (arguments != null) {
            var errorMessage = arguments[1] as string;
            if (errorMessage != null && !errorMessage.IsNullOrWhiteSpace()) {
               ErrorHandler.ThrowOnFailure(provider.OutputWindow.OutputString(errorMessage + Environment.NewLine));
            }
            // The buffers hold the last process's output; each earlier one was printed before the
            // next process started.
            ThreadHelper.JoinableTaskFactory.Run(PrintOutputAsync);
         }

         if (!e.Cancelled) {
            // RunPhase also runs after an error, because errors do not set e.Cancel.
            provider.RunPhase();
         }

      }

      void app_OutputDataReceived(object sender, DataReceivedEventArgs e) {
          // Data is null when the stream closes, so that event appends only a newline.
          standardOutputBuffer.Append(e.Data + Environment.NewLine);
      }
      void app_ErrorDataReceived(object sender, DataReceivedEventArgs e) {
          standardErrorBuffer.Append(e.Data + Environment.NewLine);
      }

      internal void ShowCancelDialog() {
         // The method returns at once if the dialog is already showing.
         if (ProgressDialog.IsVisible) return;
         ProgressDialog.Title = provider.Title;
         if (Utils.ShowModalForm(ProgressDialog, showInTaskbar: false, resizeMode: ResizeMode.NoResize) == DialogResult.Cancel) {            
            // The cancel message names the previous action; unknown actions fall back to
            // "Application".
            string msg = "Application";
            provider.ErrorCode = ProfilerErrorResult.Canceled;
            if (ActionHelper.PreviousAction == ProviderAction.Instrument)
               msg = Resources.INSTRUMENTATION;
            else if (ActionHelper.PreviousAction == ProviderAction.Optimize)
               msg = Resources.OPTIMIZATION;
            else if (ActionHelper.PreviousAction == ProviderAction.ProfMerge)
               msg = "llvm-profdata.exe";
            else if (ActionHelper.PreviousAction == ProviderAction.CodeCoverage)
                msg = "llvm-cov.exe";

            provider.ErrorMessage = string.Format(CultureInfo.CurrentCulture, Resources.TARGET_CANCELED, msg);
            // A solution build that is in progress is cancelled through the shell command as well.
            if (ThreadHelper.JoinableTaskFactory.Run<EnvDTE.vsBuildState>(GetSolutionState) == EnvDTE.vsBuildState.vsBuildStateInProgress) {
               DteUtilities.Dte.ExecuteCommand("Build.Cancel", "");
            }

            // These steps happen only while the worker is still running. Cancellation is
            // requested, and DoWorkInternal sees it within 100 ms, kills the process and sets
            // e.Cancel.
            if (backgroundWorker != null && backgroundWorker.IsBusy) {
               ThreadHelper.JoinableTaskFactory.Run(PrintErrorMessageAsync);
               backgroundWorker.CancelAsync();
               provider.Finish(fail: false);
            }
         }
      }

      async Task PrintErrorMessageAsync()
      {
         await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
         ErrorHandler.ThrowOnFailure(provider.OutputWindow.OutputString(provider.ErrorMessage + "\n"));
      }

      /// <summary>
      /// Only the background worker is disposed here.
      /// </summary>
      protected virtual void Dispose(bool disposing) {
         if (disposing) {
            if (backgroundWorker != null) backgroundWorker.Dispose();
         }
      }

      public void Dispose() {
         Dispose(true);
         GC.SuppressFinalize(this);
      }


        /// <summary>
        /// The build state is read on the main thread.
        /// </summary>
        private async Task<EnvDTE.vsBuildState> GetSolutionState() {
           await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
           return Intel.Misc.Utilities.DteUtilities.Dte.Solution.SolutionBuild.BuildState;
        }

    }
    
    /// <summary>
    /// Bundles one application run, and Deconstruct lets DoWork unpack it in its foreach.
    /// </summary>
    internal class AppRunParam {
        public AppRunParam(AppDataViewModel data, bool checkExitCode, LaunchInfo launchInfo) {
            Data = data;
            CheckExitCode = checkExitCode;
            this.LaunchInfo = launchInfo;
        }
        public AppDataViewModel Data { get; set; }
        public bool CheckExitCode { get; set; }
        public LaunchInfo LaunchInfo { get; set; }
        public void Deconstruct(out AppDataViewModel data, out bool checkExitCode, out LaunchInfo launchInfo) {
            data = this.Data;
            checkExitCode = this.CheckExitCode;
            launchInfo = this.LaunchInfo;
        }
    }
}
