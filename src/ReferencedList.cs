/*
 * Wraps a list so each item also gets an integer ID that stays fixed while other items are
 * removed. A parallel ID list shares each item's index, so every add and remove must update both
 * lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ReferencedList<T> : IEnumerable {

    private List<T> _list = new List<T>();
    private List<int> _ids = new List<int>();

    public IEnumerator GetEnumerator() {
        return _list.GetEnumerator();
    }

    public T this[int i] {
        get { return _list[i]; }
        set { _list[i] = value; }
    }

    public int Add(T item) {
        int newID = GetNewID();
        _list.Add(item);
        _ids.Add(newID);
        return newID;
    }

    public void Remove(T item) {
        _ids.RemoveAt(_list.IndexOf(item));
        _list.Remove(item);
    }

    public void RemoveAt(int index) {
        _ids.RemoveAt(index);
        _list.RemoveAt(index);
    }

    public void RemoveByID(int id) {
        _list.RemoveAt(_ids.IndexOf(id));
        _ids.Remove(id);
    }

    public T GetByID(int id) {
        return _list[_ids.IndexOf(id)];
    }

    public int GetIDOf(T item) {
        return _ids[_list.IndexOf(item)];
    }

    /// <summary>
    /// Returns the lowest ID not in use, so freed IDs are reused: with IDs 0 and 2 in use, the next
    /// ID is 1.
    /// </summary>
    private int GetNewID() {
        int i = 0;
        while (_ids.Contains(i)) {
            ++i;
        }
        return i;
    }
}
