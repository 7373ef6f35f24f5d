/*
 * Runs queued items one at a time on a single background thread, passing each to the action given
 * at construction. EnqueueTask adds an item under a lock and signals an auto-reset event; the
 * worker drains the queue and waits on that event only when the queue is empty. If the action
 * throws and requeueing is on, the item goes to the back of the queue, OnRequeued receives the
 * exception message, and the worker sleeps RetryTimeout before continuing. Dispose sets the abort
 * flag, wakes the worker and waits up to five seconds before aborting it.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace GPSLogger
{
    class ProducerConsumer<T> : IDisposable
    {
        public delegate void OnRequeuedDelegate(string message);
        public event OnRequeuedDelegate OnRequeued;

        public TimeSpan RetryTimeout { get; set; }
        public bool UseRequeueing { get; set; } 

        private readonly Action<T> doAction;
        private AutoResetEvent gate = new AutoResetEvent(false);
        private object locker = new object();
        private Queue<T> tasks = new Queue<T>();
        private bool aborted;
        private Thread worker;

        public ProducerConsumer(Action<T> action)
        {
            RetryTimeout = new TimeSpan(0, 0, 30);
            UseRequeueing = true;
            doAction = action;
            worker = new Thread(new ThreadStart(this.Worker));
            worker.IsBackground = true;
            worker.Name = "ProducerConsumerWorkerThread";

            worker.Start();
        }

        public void EnqueueTask(T task)
        {
            lock (locker)
            {
                tasks.Enqueue(task);
            }

            gate.Set();
        }

        private void Worker()
        {
            while (!aborted)
            {
                try
                {
                    T next = default(T);
                    bool run;
                    // Only the dequeue happens under the lock; the action runs outside it, so
                    // producers are never blocked by a slow action.
                    lock (locker)
                    {
                        run = tasks.Count > 0;
                        if (run) 
                            next = tasks.Dequeue();
                    }
                    if (run)
                    {
                        try
                        {
                            doAction(next);
                        }
                        catch (Exception e)
                        {
                            // With requeueing off, a failing item is dropped.
                            if (this.UseRequeueing)
                            {
                                lock (locker)
                                {
                                    tasks.Enqueue(next);
                                }
                                if (this.OnRequeued != null)
                                    this.OnRequeued.Invoke(e.Message);
                                Thread.Sleep(this.RetryTimeout);
                            }
                        }
                    }
                    else
                    {
                        // Because the event is auto-reset, a Set made while the worker was busy
                        // stays signalled, so an item enqueued just after the empty check is not
                        // missed.
                        gate.WaitOne();
                    }
                }
                catch (ThreadAbortException) { }
                catch (Exception) { }
            }
        }

        public void Dispose()
        {
            aborted = true;
            gate.Set();
            // A running action or a retry sleep, 30 seconds by default, can outlast this 5000 ms
            // wait, in which case the thread is aborted.
            if (!worker.Join(5000))
                worker.Abort();
            gate.Close();
            
        }
    }
}
