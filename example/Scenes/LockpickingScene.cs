// Host example: the LockpickingMinigame scene, loaded on top of the Dungeon (the pick, the lock's cylinder and the result messages).
using UnityEngine;

public static class LockpickingScene
{
    public static void Build()
    {
        var minigame = SceneKit.Add<LockpickingMinigame>("LockpickingMinigame");
        SceneKit.Set(minigame, "lockpick", SceneKit.Obj("Pick", minigame.transform).transform);
        SceneKit.Set(minigame, "lockCylinder", SceneKit.Obj("Cylinder", minigame.transform).transform);
        SceneKit.Set(minigame, "successMessage", SceneKit.Text("Success", minigame.transform, "Lock picked !").gameObject);
        SceneKit.Set(minigame, "failureMessage", SceneKit.Text("Failure", minigame.transform, "The pick slipped !").gameObject);
        minigame.transform.Find("Success").gameObject.SetActive(false);
        minigame.transform.Find("Failure").gameObject.SetActive(false);
    }
}
