/*
 * Runs queued async functions one at a time on a background task and pauses a fixed interval after
 * each one. When processLastItemOnly is set, it drains the waiting entries and runs only the
 * newest available one. Finished stops further adding, so the loop ends once the queue is empty.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Yaht3D.SharedGame.Utilities;

public class TaskConsumer
{
    private readonly BlockingCollection<Func<Task>> _funcQueue = new();
    private readonly Task _processQueueTask;
    private readonly bool _processLastItemOnly;
    private readonly int _millisecondTaskInterval;

    public TaskConsumer(bool processLastItemOnly, int millisecondTaskInterval)
    {
        _processLastItemOnly = processLastItemOnly;
        _millisecondTaskInterval = millisecondTaskInterval;
        _processQueueTask = Task.Run(async () => { await ProcessQueue(); });
    }

    public void Finished()
    {
        _funcQueue.CompleteAdding();
    }

    public void AddTask(Func<Task> func)
    {
        _funcQueue.Add(func);
    }
        
    private async Task ProcessQueue()
    {
        while (!_funcQueue.IsCompleted)
        {
            try
            {
                Func<Task> func = null;
                do
                {
                    // Take blocks until an item arrives. Once Finished has been called and the
                    // queue is empty, it throws InvalidOperationException, which ends the loop.
                    func = _funcQueue.Take();
                } 
                while (_processLastItemOnly && _funcQueue.Count > 0);

                await func();
                await Task.Delay(_millisecondTaskInterval);
            }
            catch (InvalidOperationException)
            {
                // Expect to have this exception when _funcQueue completes
            }
            catch (Exception)
            {
                // Something bad happened but keep going
            }
        }
    }
}
