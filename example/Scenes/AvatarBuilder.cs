// Host example: the character avatar (a PlayerSkin with its body, head, eyebrow, hair and armour part objects), shared by the scenes that show one.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AvatarBuilder
{
    /// <summary>Genres (PlayerSkin presets), each with its own heads and eyebrows (named alike in every genre), and the hairs.</summary>
    public static readonly string[] Genres = { "male_01", "female_01" };
    public static readonly string[] Hairs = { "hair_none", "hair_short", "hair_long", "hair_braid" };
    const int HeadsPerGenre = 3;
    const int EyebrowsPerGenre = 2;

    /// <summary>An "Avatar" object under parent holding a PlayerSkin and a "Visual" with one placeholder object per part.</summary>
    public static PlayerSkin Build(Transform parent)
    {
        var avatar = SceneKit.Obj("Avatar", parent, false);
        var visual = SceneKit.Obj("Visual", avatar);
        var skin = avatar.AddComponent<PlayerSkin>();
        skin.playerVisual = visual;
        skin.presets = new List<NamedList>();
        skin.heads = new List<NamedListList>();
        skin.eyebrows = new List<NamedListList>();
        foreach (var genre in Genres)
        {
            var body = SceneKit.Obj(genre, visual, false);
            skin.presets.Add(new NamedList { name = genre, gameObjects = new List<GameObject> { body } });
            skin.heads.Add(Groups(genre, body, "head_", HeadsPerGenre));
            skin.eyebrows.Add(Groups(genre, body, "eyebrow_", EyebrowsPerGenre));
        }
        skin.hairs = Hairs.Select(h => new NamedList { name = h, gameObjects = h == "hair_none" ? new List<GameObject>() : new List<GameObject> { SceneKit.Obj(h, visual, false) } }).ToList();
        skin.selectedPreset = Genres[0];
        skin.selectedHead = "head_01";
        skin.selectedEyebrow = "eyebrow_01";
        skin.selectedHair = Hairs[1];
        SceneKit.Set(skin, "mat", SceneKit.Material("PlayerSkin"));

        // Armour and attachment pieces, named as the items' element names, hidden until worn.
        var pieces = new SortedSet<string>();
        foreach (var item in Resources.LoadAll<ItemSO>("ItemSO"))
        {
            var names = item is ItemArmorSO armor ? new[] { armor.elementName }.Concat(armor.otherElementsNames ?? new List<string>())
                : item is ItemAttachmentSO attachment ? new[] { attachment.elementName }.Concat(attachment.otherElementsNames ?? new List<string>())
                : Enumerable.Empty<string>();
            pieces.UnionWith(names.Where(n => !string.IsNullOrEmpty(n)));
        }
        var armour = SceneKit.Obj("Armour", visual);
        foreach (var piece in pieces)
        {
            SceneKit.Obj(piece, armour, false);
        }
        avatar.SetActive(true);
        return skin;
    }

    static NamedListList Groups(string genre, GameObject body, string prefix, int count)
    {
        var groups = new NamedListList { name = genre };
        for (var i = 1; i <= count; i++)
        {
            var name = prefix + "0" + i;
            groups.lists.Add(new NamedList { name = name, gameObjects = new List<GameObject> { SceneKit.Obj(name, body, false) } });
        }
        return groups;
    }
}
