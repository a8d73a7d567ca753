// Host example: the character avatar (a PlayerSkin with its body, head, eyebrow, hair and armour part objects), shared by the scenes that show one.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AvatarBuilder
{
    /// <summary>Genres (PlayerSkin presets) and the heads, eyebrows and hairs the avatar model has.</summary>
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
        skin.presets = Genres.Select(g => Group(g, visual, g + "_body")).ToList();
        skin.heads = Genres.Select(g => Groups(g, visual, g + "_head_", HeadsPerGenre)).ToList();
        skin.eyebrows = Genres.Select(g => Groups(g, visual, g + "_eyebrow_", EyebrowsPerGenre)).ToList();
        skin.hairs = Hairs.Select(h => h == "hair_none" ? new NamedList { name = h } : Group(h, visual, h)).ToList();
        skin.selectedPreset = Genres[0];
        skin.selectedHead = skin.heads[0].lists[0].name;
        skin.selectedEyebrow = skin.eyebrows[0].lists[0].name;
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

    static NamedList Group(string name, GameObject visual, string part)
    {
        return new NamedList { name = name, gameObjects = new List<GameObject> { SceneKit.Obj(part, visual, false) } };
    }

    static NamedListList Groups(string genre, GameObject visual, string prefix, int count)
    {
        var groups = new NamedListList { name = genre };
        for (var i = 1; i <= count; i++)
        {
            groups.lists.Add(Group(prefix + "0" + i, visual, prefix + "0" + i));
        }
        return groups;
    }
}
