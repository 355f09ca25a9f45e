/*
 * Runs actions on the Unity main thread. A call made from that thread runs the action at once, and
 * a call from any other thread queues it under a lock. Queued actions run in order on each update
 * callback. The main thread is only known after the first update, so until then every action is
 * queued.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Threading;

namespace Sticky.Utils.Services
{
    public class MainThreadService : IService
    {
        private Thread mainThread;
        private List<Action> queuedActions = new List<Action>();
        private readonly object queueLock = new object();

        public MainThreadService(UnityCallbackService callbackService)
        {
            callbackService.UpdateEvent += OnUpdateEvent;
        }

        public void PerformOnMainThread(Action action)
        {
            if (mainThread == Thread.CurrentThread)
            {
                action.Invoke();
                return;
            }
            lock (queueLock)
            {
                queuedActions.Add(action);
            }
        }

        private void OnUpdateEvent()
        {
            if (mainThread == null)
            {
                mainThread = Thread.CurrentThread;
            }
            // Each action is taken out under the lock but run outside it, so a running action can
            // queue more work, which still runs in this same update.
            while (true)
            {
                Action action;
                lock (queueLock)
                {
                    if (queuedActions.Count == 0)
                    {
                        break;
                    }
                    action = queuedActions[0];
                    queuedActions.RemoveAt(0);
                }
                action.Invoke();
            }
        }
    }
}
