/*
 * Two contact types match only when each lists the other as suitable, so the check is symmetric.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ContactSO", menuName = "Dungeon/Contact Type")]
public class ContactSO : ScriptableObject
{
  [SerializeField]
  public List<ContactSO> suitableContactTypes;

  public bool IsMatchingContacts(ContactSO other)
  {
    return other.suitableContactTypes.Contains(this) && this.suitableContactTypes.Contains(other);
  }
}
