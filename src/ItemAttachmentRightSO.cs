/*
 * Right attachment asset type, creatable from the Items/Attachments menu, with no own fields.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ItemAttachmentRightSO", menuName = "Items/Attachments/Attachment Right")]
public class ItemAttachmentRightSO : ItemAttachmentSO
{
}
