using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws its items in random order, each once, then starts over with all of them.
/// </summary>
public class ShuffleBag<T>
{
    List<T> _items;
    // Items at or below the cursor are not drawn yet in this round.
    int _cursor = -1;

    public ShuffleBag(int capacity)
    {
        _items = new List<T>(capacity);
    }

    public void Add(T item, int count)
    {
        for (int i = 0; i < count; i++)
        {
            _items.Add(item);
        }
        _cursor = _items.Count - 1;
    }

    public T Next()
    {
        if (_cursor < 0)
        {
            _cursor = _items.Count - 1;
        }

        // The drawn item is swapped behind the cursor, out of this round.
        int index = Random.Range(0, _cursor + 1);
        T item = _items[index];
        _items[index] = _items[_cursor];
        _items[_cursor] = item;
        _cursor--;
        return item;
    }
}
