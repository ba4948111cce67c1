/*
 * A lock-guarded FIFO queue: Push adds an item at the tail, and Pop removes the oldest item if one
 * exists, so threads can share it safely.
 */
using System.Collections.Generic;

namespace PluginBase {
    public class EventQueue<T> {
        private object      _lockObj = new object();
        private Queue<T>    _queue = new Queue<T>();

        public EventQueue() {
        }

        public void Push(T appEvent) {
            lock( _lockObj ) {
                _queue.Enqueue(appEvent);
            }
        }

        public bool Pop(out T appEvent) {
            // Callers receive default(T) whenever Pop returns false.
            appEvent = default(T);
            lock( _lockObj ) {
                if( _queue.Count > 0 ) {
                    appEvent = _queue.Dequeue();
                    return( true );
                }
            }
            return( false );
        }
    }
}
