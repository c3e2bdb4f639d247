using System.Threading;
using Fusion.Utilities;
using Xunit;

public class UtilitiesTests
{
    private static Thread Start(ThreadStart Work)
    {
        Thread thread = new Thread(Work);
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
        Assert.Equal(1, queue.GetSize());

        Assert.Equal("a", queue.Get());

        Assert.True(put.Join(2000));
        Assert.Equal("b", queue.Get());
    }

    [Fact]
    public void AbortGetReleasesABlockedGetWithDefault()
    {
        ThreadSafeQueue<string> queue = new ThreadSafeQueue<string>();
        string received = "unset";
        Thread get = Start(() => received = queue.Get());
        Thread.Sleep(100);

        queue.AbortGet();

        Assert.True(get.Join(2000));
        Assert.Null(received);
    }

    [Fact]
    public void DataBufferKeepsTheLowByteOfEachCharAndPrintsOneLine()
    {
        DataBuffer buffer = new DataBuffer("A\u00e9\u0141\r\n", 12.34567, 0.0, 0);

        Assert.Equal(new byte[] { 0x41, 0xE9, 0x41, 0x0D, 0x0A }, buffer.GetData());
        Assert.Equal(5, buffer.GetSize());
        Assert.Equal("Time : 12.346 Data : A?A", buffer.ToString());
    }
}
