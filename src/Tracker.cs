/*
 * Remembers the last value from a supplier; HasChanged is true only when a fresh call returns a
 * different value. The constructor primes the cache.
 */
using UnityEngine;
using System;

public class Tracker<T> {
  public T element;

  private T _element;
  // Should return the tracked value.
  public System.Func<T> UpdateLogic;

  public Tracker(System.Func<T> UpdateLogic) {
     this.UpdateLogic = UpdateLogic;
     HasChanged();
  }

  public bool HasChanged() {
    element = UpdateLogic();

    if(element.Equals(_element))
      return false;

    _element = element;
    return true;
  }
}
