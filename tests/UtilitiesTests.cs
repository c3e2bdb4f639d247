/*
 * Tests ThreadSafeQueue's blocking behaviour and how DataBuffer converts chars to bytes. Each
 * concurrency test starts background threads through Start and sleeps briefly so they reach their
 * wait. It then acts from the test thread and bounds each Join, so a hang fails the test rather
 * than stalling it. Some tests lock the queue object itself so that calls are forced to meet at
 * that lock.
 */
using System;
using System.Linq;
using System.Threading;
using Fusion.Utilities;
using Xunit;

public class UtilitiesTests
{
    /// <summary>
    /// A background thread that stays stuck in a wait cannot keep the test process open.
    /// </summary>
    private static Thread Start(ThreadStart Work)
    {
        Thread thread = new Thread(Work);
        thread.IsBackground = true;
        thread.Start();
        return thread;
    }

    [Fact]
    public void GetBlockedOnAnotherThreadReceivesALaterPut()
    {
        ThreadSafeQueue<string> queue = new ThreadSafeQueue<string>();
        string received = null;
        Thread get = Start(() => received = queue.Get());
        Thread.Sleep(100);
        // The thread is still alive after 100 ms, which shows Get blocked on the empty queue
        // instead of returning.
        Assert.True(get.IsAlive);

        queue.Put("a");

        Assert.True(get.Join(2000));
        Assert.Equal("a", received);
    }

    [Fact]
    public void PutOnAFullBoundedQueueWaitsUntilAGetFreesASlot()
    {
        ThreadSafeQueue<string> queue = new ThreadSafeQueue<string>(1);
        queue.Put("a");
        Thread put = Start(() => queue.Put("b"));
        Thread.Sleep(100);
        Assert.True(put.IsAlive);
        // The bound of 1 holds, because "b" is not added while its Put waits.
        Assert.Equal(1, queue.GetSize());

        Assert.Equal("a", queue.Get());

        Assert.True(put.Join(2000));
        Assert.Equal("b", queue.Get());
    }

    [Theory]
    [InlineData(-1)]
    [InlineData(5000)]
    public void AbortGetReleasesABlockedGetWithDefault(int nTimeout)
    {
        ThreadSafeQueue<string> queue = new ThreadSafeQueue<string>();
        string received = "unset";
        Thread get = Start(() =>
        {
            // A negative nTimeout selects the untimed Get, and 5000 selects the timed overload. An
            // exception leaves received at "unset", so the null check fails rather than the
            // background thread crashing the run.
            try { received = nTimeout < 0 ? queue.Get() : queue.Get(ref nTimeout); }
            catch (InvalidOperationException) { }
        });
        Thread.Sleep(100);

        queue.AbortGet();

        Assert.True(get.Join(2000));
        Assert.Null(received);
    }

    [Fact]
    public void TwoGetsWaitingOnAnEmptyQueueBothReceiveTwoQuickPuts()
    {
        ThreadSafeQueue<string> queue = new ThreadSafeQueue<string>();
        string[] received = new string[2];
        Thread first = Start(() => received[0] = queue.Get());
        Thread second = Start(() => received[1] = queue.Get());
        Thread.Sleep(100);

        lock (queue)        // the woken Get waits at the queue's lock until both are in
        {
            queue.Put("a");
            queue.Put("b");
        }

        Assert.True(first.Join(2000) && second.Join(2000));
        Assert.Equal(new[] { "a", "b" }, received.OrderBy(s => s));
    }

    [Fact]
    public void PutsAndRemoveAllMeetingAtTheLockKeepTheBoundAndWait()
    {
        ThreadSafeQueue<string> queue = new ThreadSafeQueue<string>(1);
        Thread first, second;
        lock (queue)        // both Puts reach the queue's lock while its one slot is free
        {
            first = Start(() => queue.Put("a"));
            second = Start(() => queue.Put("b"));
            Thread.Sleep(100);
        }
        // Once the lock is released, both Puts race for the single slot and only one may fill it.
        Thread.Sleep(100);
        Assert.Equal(1, queue.GetSize());

        queue.Get();
        Assert.True(first.Join(2000) && second.Join(2000));
        // The Get freed a slot, so the remaining Put filled it and both threads finished.
        Assert.Equal(1, queue.GetSize());

        ThreadSafeQueue<string> unbounded = new ThreadSafeQueue<string>();
        unbounded.Put("a");
        Thread clear;
        lock (unbounded)    // as if a Put or Get were inside
        {
            clear = Start(unbounded.RemoveAll);
            // RemoveAll has to wait at the lock, so the thread stays alive and the item stays
            // queued.
            Assert.False(clear.Join(200));
            Assert.Equal(1, unbounded.GetSize());
        }
        Assert.True(clear.Join(2000));
        Assert.True(unbounded.IsEmpty());
    }

    [Fact]
    public void DataBufferKeepsTheLowByteOfEachCharAndPrintsOneLine()
    {
        DataBuffer buffer = new DataBuffer("A\u00e9\u0141\r\n", 12.34567, 0.0, 7);

        // U+0141 keeps only its low byte 0x41, while U+00E9 fits in one byte as 0xE9.
        Assert.Equal(new byte[] { 0x41, 0xE9, 0x41, 0x0D, 0x0A }, buffer.GetData());
        Assert.Equal(5, buffer.GetSize());
        Assert.Equal(7, buffer.m_nRoutingUID);
        // The time is shown to three decimals, 0xE9 prints as '?', and the trailing CR LF is
        // dropped.
        Assert.Equal("Time : 12.346 Data : A?A", buffer.ToString());
    }
}
