/*
 * Base for shared models; ModelsModel calls Init on each one at startup.
 */
using UnityEngine;

public abstract class Model : MonoBehaviour
{
    public abstract void Init();
}
