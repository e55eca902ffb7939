using System;
using System.Collections.Generic;

public static class Clusterer<T> {
    /// <summary>
    /// Breadth-first from start: every item of compare reached through a chain of near pairs goes
    /// into clusters once. Start itself counts only when it is in compare and near to itself.
    /// </summary>
    public static void AddEnvironment(List<T> compare, List<T> clusters, T start, Func<T, T, bool> near) {
        var reached = new HashSet<T>();
        var queue = new Queue<T>();
        queue.Enqueue(start);
        while (queue.Count > 0) {
            T current = queue.Dequeue();
            foreach (T item in compare) {
                if (reached.Contains(item) || !near(current, item)) {
                    continue;
                }
                reached.Add(item);
                queue.Enqueue(item);
                if (!clusters.Contains(item)) {
                    clusters.Add(item);
                }
            }
        }
    }
}
