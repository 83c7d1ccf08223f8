/*
 * Attribute that records the names of an enum for inspector use, leaving out names whose value is
 * negative.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnumArrayMapAttribute : PropertyAttribute
{
    public readonly string[] mEnumNames;

    public EnumArrayMapAttribute(Type enumType)
    {
        if (!enumType.IsEnum)
        {
            Debug.LogError("Type must be an enum!");
            // For a non-enum type, mEnumNames stays null.
            return;
        }
        mEnumNames = Enum.GetNames(enumType);

        List<string> namesList = new List<string>(mEnumNames);
        // Walks backwards so that RemoveAt does not shift entries not yet checked; index 0 is
        // never tested and always kept.
        for (int i = namesList.Count -1; i >0; i--)
        {
            int r = (int)Enum.Parse(enumType, namesList[i]);
            if (r<0)
                namesList.RemoveAt(i);
        }
        mEnumNames = namesList.ToArray();
    }
}
