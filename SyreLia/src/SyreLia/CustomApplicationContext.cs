/*
 * Hosts the tray-icon message loop: it creates the icon, builds SyreLiaService around it and the
 * hub, runs the service's init synchronously and then starts it, or schedules the loop to end when
 * init fails. QuitMessage and QuitRequestMessage from the hub stop the service and end the thread,
 * and the second one first waits for the session-end signal it shares with the service. Ending the
 * thread closes forms and hides the icon. Dispose then unsubscribes and releases the service, the
 * icon, the signal and the components, in that order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Pelneto.Extensions;
using SyreLia.GUI;
using SyreLia.Infrastructure;
using SyreLia.Manager;
using SyreLia.properties;
using Easy.MessageHub;
using Pelneto.FailureHandling;

namespace SyreLia
{
    public class
        CustomApplicationContext : ApplicationContext
    {
        /// <summary>
        /// To se koristi kod QuitRequestMessage
        /// </summary>
        private readonly ManualResetEvent _sessionEndSignal;

        private readonly Easy.MessageHub.IMessageHub _messageHub;

        /// <summary>
        /// Ids of the two hub subscriptions, kept so Dispose can unsubscribe both handlers.
        /// </summary>
        private readonly List<Guid> _subscriptions;

        private readonly ISyreLiaContext _context;

        private SyreLiaService? _syreLia;

        #region Komponente

        private IContainer _components;
        private NotifyIcon? _notifyIcon;
        #endregion

        public CustomApplicationContext(ISyreLiaContext context)
        {
            context.CheckNotNull(nameof(context));
            // Must run before the lines below: it creates _notifyIcon, which the controller and
            // the service take and which the null-forgiving operator assumes is set.
            InitializeContext();
            _context = context;
            _sessionEndSignal = new ManualResetEvent(false);
            _messageHub = context.MessageHub;
            _subscriptions = new List<Guid>
            {
                _messageHub.Subscribe<QuitMessage>(SyreLiaService_Quit),
                _messageHub.Subscribe<QuitRequestMessage>(SyreLiaService_DelayedQuit)
            };
            var ntfyIconController = new NotifyIconController(_notifyIcon!);
            _syreLia =
                new SyreLiaService(context, _notifyIcon, ntfyIconController, _messageHub, _sessionEndSignal);
            // POŠTO U MAINU E SADA ČEKA NA RUN, MORAM START OVDJE POZVAT.
            var initResult = _syreLia.InitAsync().GetAwaiter().GetResult();
            initResult.OnSuccess(_syreLia.Start)
                .OnFailure(r =>
                {
                    _context.Logger.LogError($"CustomApplicationContext InitAsync: {r.Error}");
                    // On failed init the thread is ended once Run has started its loop, so Main
                    // goes on to read the exit code.
                    EventHandler? exitOnIdle = null;
                    // The handler removes itself before ending the thread, so it acts only on the
                    // first idle event; it is declared first as null so the lambda can refer to
                    // itself.
                    exitOnIdle = (s, e) =>
                    {
                        Application.Idle -= exitOnIdle;
                        ExitThread();
                    };
                    Application.Idle += exitOnIdle;
                });
        }

        private void NotifyIcon_MouseUp(object? sender, MouseEventArgs e)
        {
            // Left click opens the same context menu as right click by calling NotifyIcon's
            // non-public ShowContextMenu through reflection; where there is none (Mono), the menu
            // is shown at the cursor.
            if (e.Button == MouseButtons.Left)
            {
                var showContextMenu = typeof(NotifyIcon)
                    .GetMethod("ShowContextMenu", System.Reflection.BindingFlags.Instance |
                                                  System.Reflection.BindingFlags.NonPublic);
                if (showContextMenu != null)
                    showContextMenu.Invoke(_notifyIcon, null);
                else
                    _notifyIcon!.ContextMenuStrip.Show(Cursor.Position);
            }
        }

        private void InitializeContext()
        {
            _components = new System.ComponentModel.Container();
            // The icon, owned by _components, is visible at once and starts with an empty context
            // menu.
            _notifyIcon = new NotifyIcon(_components)
            {
                ContextMenuStrip = new ContextMenuStrip(),
                Icon = Resources.SyreLia,
                Text = @"Pelneto Manager",
                Visible = true
            };
            _notifyIcon.MouseUp += NotifyIcon_MouseUp;
        }


        private void SyreLiaService_Quit(QuitMessage m)
        {
            _context.Logger.LogDebug(nameof(SyreLiaService_Quit));
            _syreLia?.StopSyreLia();

            ExitThread();
        }

        /// <summary>
        /// Blocks the calling thread for up to 10000 ms waiting for the signal; on timeout it only
        /// logs and still ends the thread.
        /// </summary>
        private void SyreLiaService_DelayedQuit(QuitRequestMessage m)
        {
            _context.Logger.LogDebug(nameof(SyreLiaService_DelayedQuit));
            _syreLia?.StopSyreLia();
            // taj m metod čeka prekid rada i tako blokira :-( 
            if (!_sessionEndSignal.WaitOne(10000))
                _context.Logger.LogError($"{nameof(SyreLiaService_DelayedQuit)} nije dobio " +
                                         $"{nameof(_sessionEndSignal)} u {10000}ms");

            ExitThread();
        }

        private bool _disposed = false;

        /// <summary>
        /// The _disposed flag turns later calls into no-ops, and handlers are unsubscribed first so
        /// a late quit message cannot reach members being released. On a QuitMessage, StopSyreLia
        /// is reached three times: in the handler, in ExitThreadCore and here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed) return;
            _context.Logger?.LogDebug("CustomApplicationContext.Dispose");
            foreach (var item in _subscriptions)
            {
                _messageHub.Unsubscribe(item);
            }

            _syreLia?.StopSyreLia(); 
            _syreLia?.GuardedDispose();

            _syreLia = null;
            if (_notifyIcon != null)
            {
                _notifyIcon.Visible = false;
                _notifyIcon.GuardedDispose();
                _notifyIcon = null;
            }

            _sessionEndSignal?.GuardedDispose();
            if (disposing)
            {
                _components?.GuardedDispose();
            }

            _disposed = true;
        }

        /// <summary>
        /// CloseForms and StopSyreLia each have their own empty catch, so a throw in one neither
        /// skips the other nor stops the icon from being hidden and the loop from ending, which
        /// lets Application.Run return in Main.
        /// </summary>
        protected override void ExitThreadCore()
        {
            _context.Logger?.LogDebug("CustomApplicationContext.ExitThreadCore");
            if (_syreLia != null)
            {
                try
                {
                    _syreLia.CloseForms();
                }
                catch (Exception)
                {
                }

                try
                {
                    _syreLia?.StopSyreLia();
                }
                catch (Exception)
                {
                }
            }

            _notifyIcon!.Visible = false;
            base.ExitThreadCore();
        }
    }
}
