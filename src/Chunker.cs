using UnityEngine;

/// <summary>
/// The Chunker zombie kind.
/// </summary>
public class Chunker : Zombie {
}
