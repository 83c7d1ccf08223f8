using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif
public class EnumFlagAttribute : PropertyAttribute {
    public string enumName;
    
    public EnumFlagAttribute() { }
    
    public EnumFlagAttribute(string name) {
        enumName = name;
    }
}
