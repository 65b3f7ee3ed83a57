/*
 * A thread-safe queue that holds at most Limit items and drops the oldest items when a new one
 * would go past the limit. Every change runs under one lock and raises Count and "Item[]" property
 * changes and then a Reset collection change. Enumeration returns a snapshot, and a reentrancy
 * counter stops handlers from changing the queue during a notification when more than one handler
 * is attached.
 */
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Reactive;
using System.Runtime.Serialization;


namespace LorriNex.Core.Models;

[Serializable]
[DebuggerDisplay("Count = {Count}, Limit = {Limit}")]
public class FixedSizedQueue<T> : IReadOnlyCollection<T>, INotifyCollectionChanged, INotifyPropertyChanged
{
    public int Count
    {
        get
        {
            lock (_lock)
            {
                return _queue.Count;
            }
        }
    }

    /// <summary>
    /// Set once in a constructor and never changed; a new item always pushes out the oldest once
    /// Count reaches it.
    /// </summary>
    public int Limit { get; }



    private readonly Queue<T> _queue = new();
    private readonly object _lock = new();


    public FixedSizedQueue(int limit)
    {
        if (limit < 1)
            throw new ArgumentOutOfRangeException(nameof(limit));

        Limit = limit;
    }

    /// <summary>
    /// The limit becomes the size of the given collection, so a queue built from 3 items holds 3.
    /// Any() and the Queue constructor each enumerate the collection, so a one-shot sequence is
    /// read twice.
    /// </summary>
    public FixedSizedQueue(IEnumerable<T> collection)
    {
        if (collection == null || !collection.Any())
            throw new ArgumentException("Can not initialize the Queue with a null or empty collection", nameof(collection));

        _queue = new Queue<T>(collection);
        Limit = _queue.Count;
    }

    public FixedSizedQueue(IEnumerable<T> collection, int limit)
    {
        if (collection == null || !collection.Any())
            throw new ArgumentException("Can not initialize the Queue with a null or empty collection", nameof(collection));
        if (limit < 1)
            throw new ArgumentOutOfRangeException(nameof(limit));

        _queue = new Queue<T>(collection);
        Limit = limit;
        // Trims from the front. For example, collection [1,2,3,4,5] with limit 3 leaves [3,4,5].
        while (_queue.Count > Limit)
            _queue.Dequeue();
    }


    /// <summary>
    /// Notifications are raised while the lock is held. A handler on another thread that touches
    /// the queue blocks until the handler returns, while a handler on the same thread re-enters the
    /// lock.
    /// </summary>
    public void Enqueue(T obj)
    {
        lock (_lock)
        {
            CheckReentrancy();
            _queue.Enqueue(obj);

            // This normally removes at most one item, because the queue held at most Limit items
            // before this call.
            while (_queue.Count > Limit)
                _queue.Dequeue();

            OnCountPropertyChanged();
            OnIndexerPropertyChanged();
            // A Reset is raised instead of Add or Remove because a single call can both add and
            // drop items.
            OnCollectionReset();
        }
    }

    public void Clear()
    {
        lock (_lock)
        {
            CheckReentrancy();
            _queue.Clear();

            OnCountPropertyChanged();
            OnIndexerPropertyChanged();
            OnCollectionReset();
        }
    }

    public IEnumerator<T> GetEnumerator()
    {
        lock (_lock)
        {
            // Copies the items under the lock, so callers iterate a snapshot that later Enqueue or
            // Clear calls do not change.
            return new List<T>(_queue).GetEnumerator();
        }
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>
    /// Explicit interface event forwards to the protected PropertyChanged, so outside code can
    /// subscribe only through INotifyPropertyChanged.
    /// </summary>
    event PropertyChangedEventHandler? INotifyPropertyChanged.PropertyChanged
    {
        add => PropertyChanged += value;
        remove => PropertyChanged -= value;
    }

    [field: NonSerialized()]
    public virtual event NotifyCollectionChangedEventHandler? CollectionChanged;

    protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        PropertyChanged?.Invoke(this, e);
    }

    [field: NonSerialized]
    protected virtual event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// The counter is raised for the duration of the handler call, so CheckReentrancy can detect a
    /// handler that modifies the queue. The finally block restores it even when a handler throws.
    /// </summary>
    protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        if (CollectionChanged != null)
        {
            ++_blockReentrancyCount;
            try
            {
                CollectionChanged(this, e);
            }
            finally
            {
                --_blockReentrancyCount;
            }
        }
    }

    /// <summary>
    /// Increments the counter and returns the single shared monitor, whose Dispose decrements it
    /// again, so callers must dispose exactly once per call.
    /// </summary>
    protected IDisposable BlockReentrancy()
    {
        ++_blockReentrancyCount;
        return EnsureMonitorInitialized();
    }

    /// <summary>
    /// Throws only while a notification is in progress and more than one handler is attached. A
    /// sole handler may modify the queue from within its callback.
    /// </summary>
    protected void CheckReentrancy()
    {
        if (_blockReentrancyCount > 0 &&
            CollectionChanged?.GetInvocationList().Length > 1)
            throw new InvalidOperationException("Observable Collection Reentrancy Not Allowed");
    }

    private void OnCountPropertyChanged()
    {
        OnPropertyChanged(EventArgsCache.CountPropertyChanged);
    }

    private void OnIndexerPropertyChanged()
    {
        OnPropertyChanged(EventArgsCache.IndexerPropertyChanged);
    }

    private void OnCollectionChanged(NotifyCollectionChangedAction action, object? item, int index)
    {
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, item, index));
    }

    private void OnCollectionChanged(NotifyCollectionChangedAction action, object? item, int index, int oldIndex)
    {
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, item, index, oldIndex));
    }

    /// <summary>
    /// The event-args constructor takes the new item before the old one, which is why the arguments
    /// are swapped here.
    /// </summary>
    private void OnCollectionChanged(NotifyCollectionChangedAction action, object? oldItem, object? newItem, int index)
    {
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, newItem, oldItem, index));
    }

    private void OnCollectionReset()
    {
        OnCollectionChanged(EventArgsCache.ResetCollectionChanged);
    }

    private SimpleMonitor EnsureMonitorInitialized()
    {
        return _monitor ?? (_monitor = new SimpleMonitor(this));
    }

    /// <summary>
    /// _blockReentrancyCount is not serialized, so its value is copied into the monitor's
    /// _busyCount, which is serialized.
    /// </summary>
    [OnSerializing]
    private void OnSerializing(StreamingContext context)
    {
        EnsureMonitorInitialized();
        _monitor!._busyCount = _blockReentrancyCount;
    }

    /// <summary>
    /// Restores the counter and reattaches the monitor to this instance, because the monitor's back
    /// reference is not serialized.
    /// </summary>
    [OnDeserialized]
    private void OnDeserialized(StreamingContext context)
    {
        if (_monitor != null)
        {
            _blockReentrancyCount = _monitor._busyCount;
            _monitor._collection = this;
        }
    }

    private SimpleMonitor? _monitor;         // Lazily allocated only when a subclass calls BlockReentrancy() or during serialization. Do not rename (binary serialization)

    [field: NonSerialized]
    private int _blockReentrancyCount;

    [Serializable]
    private sealed class SimpleMonitor : IDisposable
    {
        public SimpleMonitor(FixedSizedQueue<T> collection)
        {
            _collection = collection;
        }

        public void Dispose()
        {
            _collection._blockReentrancyCount--;
        }

        internal int _busyCount; // Only used during (de)serialization to maintain compatibility with desktop. Do not rename (binary serialization)

        [NonSerialized] internal FixedSizedQueue<T> _collection; // Do not rename (binary serialization)
    }
}

/// <summary>
/// Shared event-args instances that every queue reuses, so a change allocates nothing; "Item[]" is
/// the indexer property name that binding listeners watch.
/// </summary>
internal static class EventArgsCache
{
    internal static readonly PropertyChangedEventArgs CountPropertyChanged = new("Count");
    internal static readonly PropertyChangedEventArgs IndexerPropertyChanged = new("Item[]");
    internal static readonly NotifyCollectionChangedEventArgs ResetCollectionChanged = new(NotifyCollectionChangedAction.Reset);
}
