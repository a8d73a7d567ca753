/*
 * Attachment asset data: one main element name plus a list of further element names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = System.Object;

public class ItemAttachmentSO : ItemSO
{

    [SerializeField] public string elementName;
    [SerializeField] public List<String> otherElementsNames;
}
