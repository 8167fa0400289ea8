/*
 * Keeps the shared models across scene loads, initialises them in list order on Awake and hands
 * them out by type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ModelsModel : MonoBehaviour
{
    public static ModelsModel Instance { get; private set; }

    [SerializeField] private List<Model> models;

    private void Awake()
    {
        DontDestroyOnLoad(this);

        if (Instance == null)
        {
            Instance = this;
        }

        foreach (var model in models)
        {
            model.Init();
        }
    }

    public T GetModel<T>() where T : Model
    {
        // Returns the first listed model of type T; First throws if none matches.
        return models.First(x => x is T) as T;
    }
}
