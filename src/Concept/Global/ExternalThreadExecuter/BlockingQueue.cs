/*
 * A queue whose operations each lock on the inner queue, so several threads can use it. Dequeue on
 * an empty queue throws InvalidOperationException, as Queue<T> does.
 */
using System.Collections;
using System.Collections.Generic;

namespace Brarorix.Concept.Global.ExternalThreadExecuter {
    public class BlockingQueue<T> : IEnumerable<T> {
        private readonly Queue<T> queue = new Queue<T>();

        public int Count() {
            lock (queue) {
                return queue.Count;
            }
        }

        public T Dequeue() {
            lock (queue) {
                return queue.Dequeue();
            }
        }

        public void Enqueue( T data ) {
            if (data == null) throw new System.ArgumentNullException( "data" );
            lock (queue) {
                queue.Enqueue( data );
            }
        }

        public void Clear() {
            lock (queue) {
                queue.Clear();
            }
        }

        /// <summary>
        /// Enumerating removes items as it goes and ends only when Dequeue throws on an empty
        /// queue, so callers must catch InvalidOperationException.
        /// </summary>
        IEnumerator<T> IEnumerable<T>.GetEnumerator() {
            while( true )
                yield return this.Dequeue();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return ((IEnumerable<T>)this).GetEnumerator();
        }
    }
}
