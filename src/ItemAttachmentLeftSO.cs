/*
 * Left attachment asset type, creatable from the Items/Attachments menu, with no own fields.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ItemAttachmentLeftSO", menuName = "Items/Attachments/Attachment Left")]
public class ItemAttachmentLeftSO : ItemAttachmentSO
{
}
