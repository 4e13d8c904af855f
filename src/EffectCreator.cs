// Creates effects from the prefabs under Resources/Effects.
using UnityEngine;

/// <summary>
/// Instantiates the prefab at Resources/Effects/name and moves the copy to the given world
/// position, or to the origin when no position is passed.
/// </summary>
public static class EffectCreator
{
    public static GameObject CreateEffect(string name, Vector3 position = default(Vector3))
    {
        GameObject effect = Object.Instantiate(Resources.Load("Effects/" + name) as GameObject);
        effect.transform.position = position;
        return effect;
    }
}
