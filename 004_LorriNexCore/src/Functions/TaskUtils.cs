using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace LorriNex.Core.Functions
{
    public class TaskUtils
    {
        /// <summary>
        /// Limits the number of thread used and executes the awaitable function on the specified list
        /// </summary>
        /// <param name="allowedConcurrent"></param>
        /// <param name="inputList"></param>
        /// <param name="asyncFunc"></param>
        /// <typeparam name="T"></typeparam>
        public static async Task RunLimitedNumberAtATime<T>(int allowedConcurrent, IEnumerable<T> inputList, Func<T, Task> asyncFunc)
        {
            // The whole input is enumerated up front, so a lazy source is read once before any
            // work starts.
            var inputQueue = new Queue<T>(inputList);
            var runningTasks = new List<Task>(allowedConcurrent);

            // First load up the number allowed
            for (var i = 0; i < allowedConcurrent; i++)
            {
                // Break when no more items
                if (inputQueue.Count <= 0)
                {
                    break;
                }
                // Add one
                runningTasks.Add(asyncFunc(inputQueue.Dequeue()));
            }


            // Progress through rest of items in queue
            while (inputQueue.Count > 0)
            {
                // Ensures that when one Task completes a new one is added at the same time
                var finishedTask = await Task.WhenAny(runningTasks);
                // Removal is required, or WhenAny would keep returning the same completed task at
                // once.
                runningTasks.Remove(finishedTask);

                runningTasks.Add(asyncFunc(inputQueue.Dequeue()));
            }

            // Wait for remaining Tasks
            await Task.WhenAll(runningTasks);
        }



        /// <summary>
        /// Starts every item at the same time with no limit on parallelism.
        /// </summary>
        public static async Task RunForAllEntries<T>(IEnumerable<T> inputList, Func<T, Task> asyncFunc)
        {
            await Task.WhenAll(inputList.Select(asyncFunc));
        }

        public static async Task<IEnumerable<TResult>> RunForAllEntries<T, TResult>(IEnumerable<T> inputList,
            Func<T, Task<TResult>> asyncFunc)
        {
            // ToList starts every task once, so reading Result afterwards does not run asyncFunc a
            // second time.
            var runningTasks = inputList.Select(async item => await asyncFunc(item)).ToList();
            await Task.WhenAll(runningTasks);
            return runningTasks.Select(a => a.Result);
        }


        /// <summary>
        /// Limits the number of tasks and completes the async function for the specified input
        /// https://blogs.msdn.microsoft.com/pfxteam/2012/03/05/implementing-a-simple-foreachasync-part-2/
        /// </summary>
        /// <param name="source"></param>
        /// <param name="dop"></param>
        /// <param name="body"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static async Task ForEachAsync<T>(
            IEnumerable<T> source, int dop, Func<T, Task> body)
        {
            // Every item's task is created at once and waits its turn on the semaphore, so at most
            // dop bodies run together. dop must be at least 1, since SemaphoreSlim throws
            // otherwise.
            using var semaphore = new SemaphoreSlim(dop, dop);
            await Task.WhenAll(
                source.Select(async item =>
                {
                    await semaphore.WaitAsync();
                    try
                    {
                        await body(item);
                    }
                    finally
                    {
                        // Release sits in finally so a throwing body still frees its slot and the
                        // other items carry on.
                        semaphore.Release();
                    }
                }));
        }

        public static async Task<IEnumerable<TResult>> ForEachAsync<T, TResult>(IEnumerable<T> source, int dop,
            Func<T, Task<TResult>> body)
        {
            {
                using var semaphore = new SemaphoreSlim(dop, dop);
                // ToList is needed so Result reads the tasks that already finished rather than
                // starting new ones. Results keep the order of the source.
                var tasks = source.Select(async item =>
                    {
                        await semaphore.WaitAsync();
                        try
                        {
                            return await body(item);
                        }
                        finally
                        {
                            semaphore.Release();
                        }
                    }).ToList();
                await Task.WhenAll(tasks);
                return tasks.Select(task => task.Result);
            }
        }
    }
}
