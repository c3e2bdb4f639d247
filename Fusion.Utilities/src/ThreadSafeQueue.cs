using System;
using System.Collections;
using System.Threading;
using System.Runtime.InteropServices;

namespace Fusion.Utilities
{
    /// <summary>
    /// Blocking FIFO shared between producer and consumer threads. Get waits while the queue is
    /// empty, and Put waits while a bounded queue is full. Deriving from MarshalByRefObject lets
    /// remoting clients use one shared instance through a proxy.
    /// </summary>
    [Serializable]
    public class ThreadSafeQueue<T> : MarshalByRefObject, IDisposable
    {
        int m_nQueueSize;
        bool m_bAbortGet;
        bool m_bAbortPut;
        AutoResetEvent m_NotEmptyEvent;
        AutoResetEvent m_NotFullEvent;
        ArrayList m_Parents;
        Queue m_Queue;

        public ThreadSafeQueue()
        {
            m_Queue = new Queue();
            // -1 means unbounded: IsFull is always false and Put never waits.
            m_nQueueSize = -1;
            m_NotEmptyEvent = new AutoResetEvent(false);
            m_NotFullEvent = new AutoResetEvent(false);
            m_bAbortGet = false;
            m_bAbortPut = false;
            m_Parents = new ArrayList();
        }

        public ThreadSafeQueue(int nQueueSize)
        {
            // A size of 0 becomes 1. This constructor creates no parent list, so AddParent does
            // nothing and GetParents returns null.
            m_Queue = Queue.Synchronized(new Queue());
            m_nQueueSize = nQueueSize;
            if (m_nQueueSize == 0)
                m_nQueueSize = 1;
            m_NotEmptyEvent = new AutoResetEvent(false);
            m_NotFullEvent = new AutoResetEvent(false);
            m_bAbortGet = false;
            m_bAbortPut = false;
        }

        /// <summary>
        /// A null lease means the remoted queue never expires while its domain lives.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void RemoveAll()
        {
            lock (this)
                m_Queue.Clear();
        }

        public int GetSize()
        {
            return m_Queue.Count;
        }

        public int GetMaxSize()
        {
            return m_nQueueSize;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsEmpty()
        {
            bool bRet = false;

            if (m_Queue.Count == 0)
                bRet = true;

            return bRet;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsFull()
        {
            if (m_nQueueSize < 0)
                return false;

            return m_Queue.Count == m_nQueueSize;
        }

        /// <summary>
        /// Wakes one thread blocked in Get. That Get may then find the queue still empty.
        /// </summary>
        public void AbortGet()
        {
            m_bAbortGet = true;
            m_NotEmptyEvent.Set();
        }

        /// <summary>
        /// Wakes a blocked Put. That call, or the next Put, drops its object and clears the flag.
        /// </summary>
        public void AbortPut()
        {
            m_bAbortPut = true;
            m_NotFullEvent.Set();
        }

        /// <summary>
        /// Unlike the constructor, 0 is kept here. Put waits only for sizes above 0.
        /// </summary>
        public void SetMaxSize(int nNewQueueSize)
        {
            m_nQueueSize = nNewQueueSize;
        }

        /// <summary>
        /// The wait happens outside the lock, so a Get can enter and free a slot.
        /// </summary>
        public void Put(T Object)
        {
            // lock the critical section
            Monitor.Enter(this);

            // wait till the queue is not full, testing again under the lock after each wake-up
            while ((m_nQueueSize > 0) && (m_Queue.Count >= m_nQueueSize) && !m_bAbortPut)
            {
                Monitor.Exit(this);
                m_NotFullEvent.WaitOne();
                Monitor.Enter(this);
            }

            try
            {
                // The count is taken before enqueueing, so not-empty is signalled only on the
                // empty-to-non-empty change.
                int nCount = m_Queue.Count;

                // a pending abort consumes this call's object
                if (m_bAbortPut)
                {
                    m_NotFullEvent.Reset();
                    m_bAbortPut = false;
                }
                else
                {
                    // reset the notfull event, so that no other call to put will be
                    // released until this call returns
                    if (m_nQueueSize > 0)
                        m_NotFullEvent.Reset();

                    // add the object to the queue
                    m_Queue.Enqueue(Object);

                    // set the notempty event if the queue was empty
                    if (nCount == 0)
                        m_NotEmptyEvent.Set();
                }
            }
            finally
            {
                // unlock the critical section, let others in
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// nTimeout is in milliseconds and is never written back. -1 waits forever. On timeout,
        /// default(T) is returned.
        /// </summary>
        public T Get(ref int nTimeout)
        {
            T Data = default(T);

            // wait till the queue is not empty
            if (m_Queue.Count == 0)
            {
                // exitContext true leaves any synchronization context while waiting.
                bool bRval = m_NotEmptyEvent.WaitOne(nTimeout, true);

                // if the timeout expired before the event was signaled,
                // return null to indicate this.
                if (!bRval)
                    return Data;
            }

            // lock the critical section
            Monitor.Enter(this);

            try
            {
                // reset; it is set again below while items remain
                if (m_Queue.Count != 0)
                    m_NotEmptyEvent.Reset();

                // After an abort wake-up, or when another Get took the item first, the queue may
                // be empty, and default(T) is returned.
                if (m_Queue.Count > 0)
                    Data = (T)m_Queue.Dequeue();

                // Put signals only an empty queue, so wake the next waiting Get while items remain
                if (m_Queue.Count != 0)
                    m_NotEmptyEvent.Set();

                // alert the put thread if the queue was full
                if (m_nQueueSize > 0)
                    m_NotFullEvent.Set();
            }
            finally
            {
                // unlock the critical section
                Monitor.Exit(this);
            }

            return Data;
        }

        public T Get()
        {
            // wait till the queue is not empty
            if (m_Queue.Count == 0)
                m_NotEmptyEvent.WaitOne();

            // lock the critical section
            Monitor.Enter(this);

            // After an abort wake-up the queue may be empty, and default(T) is returned.
            T Data = default(T);

            try
            {
                // reset; it is set again below while items remain
                if (m_Queue.Count != 0)
                    m_NotEmptyEvent.Reset();

                if (m_Queue.Count > 0)
                // the queue is not empty, get the object off the queue and return it.
                        Data = (T)m_Queue.Dequeue();

                // Put signals only an empty queue, so wake the next waiting Get while items remain
                if (m_Queue.Count != 0)
                    m_NotEmptyEvent.Set();

                // alert the put thread if the queue was full
                if (m_nQueueSize > 0)
                    m_NotFullEvent.Set();
            }
            finally
            {
                // unlock the critical section
                Monitor.Exit(this);
            }

            return Data;
        }


        public void AddParent(string sParentName)
        {
            if (m_Parents != null)
                m_Parents.Add(sParentName);
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public ArrayList GetParents()
        {
            return m_Parents;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool Disposing)
        {
            if (Disposing)
            {
                m_NotEmptyEvent.Close();
                m_NotFullEvent.Close();
            }
        }

        public void Dispose()
        {
            Dispose(true);                                                 // pass true indicating that it is ok to free objects as the managed heap will not yet be empty
            GC.SuppressFinalize(this);                                     // this removes the object from the finalization queue
        }
    }
}
