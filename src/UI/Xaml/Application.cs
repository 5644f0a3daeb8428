/*
 * Base class for a WinRT XAML app that runs launch, file and protocol activations through one
 * shared setup, then raises a matching event and shows the window. Setup first asks the user to
 * accept a privacy page, which is recorded in roaming settings. It then creates the root frame,
 * registers it with SuspensionManager, and captures the UI thread's task scheduler and dispatcher.
 * Suspension saves SuspensionManager state under a deferral, and a launch after termination
 * restores it. The RunAsync overloads post work through the captured scheduler, so they depend on
 * setup having finished.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.Foundation.Collections;
using Windows.Storage;
using Windows.UI.Core;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Markup;
using Common.UI.Xaml.Controls;

namespace Common.UI.Xaml
{
    public class Application : Windows.UI.Xaml.Application, INotifyPropertyChanged
    {
        public Application()
        {
            // Hooked in the constructor so suspension saving is in place whichever activation path
            // runs first.
            Suspending += OnSuspending;
        }

        /// <summary>
        /// Hides the base Current with a cast, which throws InvalidCastException if the running
        /// application is not this class or a subclass.
        /// </summary>
        public static new Application Current { get { return (Application)Windows.UI.Xaml.Application.Current; } }

        /// <summary>
        /// Set once during Initialize from the UI thread's synchronization context, and null until
        /// then.
        /// </summary>
        public TaskScheduler TaskScheduler { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Copying the delegate to a local keeps a handler that unsubscribes between the null
            // check and the call from causing a null invocation.
            PropertyChangedEventHandler eventHandler = PropertyChanged;
            if (eventHandler != null) { eventHandler(this, e); }
        }
        /// <summary>
        /// CallerMemberName fills in the calling member's name, so the ViewState setter raises
        /// "ViewState" without passing it.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChangedEventHandler eventHandler = PropertyChanged;
            if (eventHandler != null) { eventHandler(this, new PropertyChangedEventArgs(propertyName)); }
        }

        async void OnSuspending(object sender, SuspendingEventArgs e)
        {
            // The deferral holds off suspension until the async save finishes; without it
            // suspension could go ahead at the first await.
            var deferral = e.SuspendingOperation.GetDeferral();
            await SuspensionManager.SaveAsync();
            deferral.Complete();
        }

        public Frame RootFrame { get; private set; }

        bool initialized;
        /// <summary>
        /// Every caller of Initialize awaits this task, so later activations resume only once the
        /// frame and scheduler exist. RunContinuationsAsynchronously keeps SetResult from running
        /// those waiting activations inline inside the first one.
        /// </summary>
        TaskCompletionSource<bool> initializedSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        async Task Initialize()
        {
            if (!initialized)
            {
                // Set before the first await so a second activation arriving during the privacy
                // dialog does not run setup twice; it waits below until the frame exists.
                initialized = true;

                await EnsurePrivacyAccepted();

                RootFrame = new Frame();
                // Writing the field rather than the property seeds the initial state without
                // raising change events.
                viewState = ApplicationView.Value;
                RootFrame.SizeChanged += RootFrame_SizeChanged;
                SuspensionManager.RegisterFrame(RootFrame, "AppFrame");

                // This runs on the UI thread because activation handlers do, so RunAsync later
                // sends work back to that thread.
                TaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
                dispatcher = CoreWindow.GetForCurrentThread().Dispatcher;
                initializedSource.SetResult(true);
            }
            await initializedSource.Task;
        }

        ApplicationViewState viewState;
        public ApplicationViewState ViewState
        {
            get { return viewState; }
            private set
            {
                // Only a real change raises PropertyChanged and ViewStateChanged, so resizes that
                // stay within the same state are silent.
                if (viewState != value)
                {
                    viewState = value;
                    OnPropertyChanged();
                    EventHandler eventHandler = ViewStateChanged;
                    if (eventHandler != null) { eventHandler(this, EventArgs.Empty); }
                }
            }
        }

        public event EventHandler ViewStateChanged;

        /// <summary>
        /// Optional URI of the privacy dialog XAML. When it is null, Privacy.xaml in the app
        /// package is used.
        /// </summary>
        public string Privacy { get; set; }

        void RootFrame_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ViewState = ApplicationView.Value;
        }

        async Task EnsurePrivacyAccepted()
        {
            var roamingSettings = ApplicationData.Current.RoamingSettings.Values;

            // true.Equals treats null or any value other than boolean true as not yet accepted.
            if (!true.Equals(roamingSettings["IsPrivacyAccepted"]))
            {
                // Cancelling the dialog is handled like declining. A missing privacy file skips
                // the check without recording acceptance, so the check is tried again at the next
                // setup.
                try
                {
                    var privacyUri = Privacy ?? "ms-appx:///Privacy.xaml";
                    var privacyXaml = await PathIO.ReadTextAsync(privacyUri);
                    // The loaded XAML root must implement IDialog<DialogResult>; if it does not,
                    // the cast throws, and that exception is not caught here.
                    var privacyPage = (IDialog<DialogResult>)XamlReader.Load(privacyXaml);
                    var isPrivacyAccepted = await privacyPage.ShowAsync();

                    if (isPrivacyAccepted == DialogResult.OK)
                    {
                        // Stored in roaming settings, so the dialog is skipped from then on.
                        roamingSettings["IsPrivacyAccepted"] = true;
                    }
                    else
                    {
                        // Declining ends the process at once, so no activation continues past
                        // setup.
                        Environment.FailFast("Privacy policy not accepted");
                    }
                }
                catch (OperationCanceledException)
                {
                    Environment.FailFast("Privacy policy not accepted");
                }
                catch (System.IO.FileNotFoundException)
                {
                }
            }
        }

        bool activated;
        void Activate()
        {
            // The guard keeps later activations from replacing the window content; they only raise
            // their events.
            if (!activated)
            {
                activated = true;
                Window.Current.Content = RootFrame;
                Window.Current.Activate();
            }
        }

        public event EventHandler<FileActivatedEventArgs> FileActivated;
        protected override async void OnFileActivated(FileActivatedEventArgs args)
        {
            // Every activation path awaits Initialize first, so handlers see a ready RootFrame and
            // scheduler.
            await Initialize();
            FileActivated(this, args);
            Activate();
        }

        protected override async void OnActivated(IActivatedEventArgs args)
        {
            await Initialize();
            switch (args.Kind)
            {
                case ActivationKind.Protocol:
                    // Only protocol activations are forwarded to an event; every other kind goes
                    // straight to Activate.
                    ProtocolActivated(this, (ProtocolActivatedEventArgs)args);
                    break;
                case ActivationKind.Launch:
                    break;
                case ActivationKind.Search:
                    break;
                case ActivationKind.ShareTarget:
                    break;
                case ActivationKind.File:
                    break;
                case ActivationKind.FileOpenPicker:
                    break;
                case ActivationKind.FileSavePicker:
                    break;
                case ActivationKind.CachedFileUpdater:
                    break;
                case ActivationKind.ContactPicker:
                    break;
                case ActivationKind.Device:
                    break;
                case ActivationKind.PrintTaskSettings:
                    break;
                case ActivationKind.CameraSettings:
                    break;
            }
            Activate();
        }

        public event EventHandler<ProtocolActivatedEventArgs> ProtocolActivated;

        public event EventHandler<LaunchActivatedEventArgs> Launched;
        protected override async void OnLaunched(LaunchActivatedEventArgs args)
        {
            // A relaunch while already running just brings the window forward and skips setup,
            // restore and the Launched event.
            if (args.PreviousExecutionState == ApplicationExecutionState.Running)
            {
                Window.Current.Activate();
                return;
            }
            else
            {
                await Initialize();
                if (args.PreviousExecutionState == ApplicationExecutionState.Terminated)
                {
                    try
                    {
                        // Runs after Initialize, so the frame is already registered under
                        // "AppFrame" when the saved state is restored.
                        await SuspensionManager.RestoreAsync();
                    }
                    catch (Exception)
                    {
                        // Something went wrong restoring state.
                        // Assume there is no state and continue
                    }
                }
            }
            Launched(this, args);
            Activate();
        }

        CoreDispatcher dispatcher;
        public async Task<TResult> RunAsync<TResult>(Func<Task<TResult>> code)
        {
            // StartNew yields Task<Task<TResult>>, so awaiting it gives the inner task started on
            // the UI scheduler. WhenAll over that one task returns a one-element array, and Single
            // takes its result. For example, if code returns 5, the array is [5] and 5 is
            // returned.
            var task = await Task.Factory.StartNew(() => code(), CancellationToken.None, TaskCreationOptions.None, TaskScheduler);
            return (await Task.WhenAll(task)).Single();
        }
        public Task<TResult> RunAsync<TResult>(Func<TResult> code)
        {
            // Requires Initialize to have completed, since before then TaskScheduler is null and
            // StartNew rejects it.
            return Task.Factory.StartNew(code, CancellationToken.None, TaskCreationOptions.None, TaskScheduler);
        }
        public Task RunAsync(Action code)
        {
            return Task.Factory.StartNew(code, CancellationToken.None, TaskCreationOptions.None, TaskScheduler);
        }
    }
}
