/*
 * Instantiates a linked prefab as a child of this object during Awake, copying the prefab's local
 * scale, position and rotation. The serialized isInstantiated flag blocks a second copy. The
 * Execute context-menu command clears that flag to force a new instance. After every attempt,
 * whether it creates an instance or not, the component disables itself.
 */
using UnityEngine;

public class ECC_PrefabLink : MonoBehaviour
{
    public string InstanceName;

    public ECC_Prefab prefab;

    [SerializeField]
    bool isInstantiated = false;

    [ContextMenu("Execute")]
    void Execute()
    {
        // Clearing the flag lets the call below create another instance even if one already
        // exists.
        isInstantiated = false;
        PrefabLinkInstantiated();
    }

    void Awake()
    {
        PrefabLinkInstantiated();
    }

    void PrefabLinkInstantiated()
    {
        if (prefab != null && prefab.gameObject != null && !isInstantiated)
        {
            isInstantiated = true;
            var instantiated = UnityEngine.Object.Instantiate(prefab.gameObject) as GameObject;
            var prefabTrans = prefab.gameObject.transform;
            // An empty or null InstanceName falls back to the prefab's own name.
            instantiated.name = string.IsNullOrEmpty(InstanceName) ? prefab.gameObject.name : InstanceName;
            instantiated.transform.parent = this.transform;
            instantiated.transform.localScale = prefabTrans.localScale;
            instantiated.transform.localPosition = prefabTrans.localPosition;
            instantiated.transform.localRotation = prefabTrans.localRotation;
        }
        enabled = false;
    }
}
