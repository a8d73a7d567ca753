/*
 * Back attachment asset type, creatable from the Items/Attachments menu, with no own fields.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ItemAttachmentBackSO", menuName = "Items/Attachments/Attachment Back")]
public class ItemAttachmentBackSO : ItemAttachmentSO
{
}
