// The host's part of the start (the engine's): filled in by the start issue.
public static class Program {
  public static void Main() { }
}
