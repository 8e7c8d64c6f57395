// Stand-in for Energy Bar Toolkit (EnergyBarToolkit): bars hold the values the game sets; a follow-object bar keeps
// the object and offset it is told to follow. Nothing is drawn.
using System;
using UnityEngine;

public class EnergyBar : MonoBehaviour
{
    public int valueCurrent;
    public int valueMax = 100;
    public void SetValueMax(int max) => valueMax = max;
}

namespace EnergyBarToolkit
{
    [Serializable]
    public class ObjectFinder
    {
        public GameObject reference;
        public string tag = "";
    }

    /// <summary>Keeps its transform where the followed object is on screen, plus the offset.</summary>
    public class EnergyBarFollowObject : MonoBehaviour
    {
        public GameObject followObject;
        public Vector3 offset;
        public ObjectFinder worldCamera = new ObjectFinder();

        void Update()
        {
            if (followObject == null) return;
            var cam = worldCamera.reference != null ? worldCamera.reference.GetComponent<Camera>() : Camera.main;
            transform.position = cam != null ? cam.WorldToScreenPoint(followObject.transform.position + offset) : followObject.transform.position + offset;
        }
    }
}
