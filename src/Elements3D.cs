using System;
using UnityEngine;

// The 3D parts of the off-game screens: the menu's 3D background, the chest-opening set (box and
// card positions) and the camera that films them; hidden while a match plays.
public class Elements3D : MonoBehaviour
{
    [Serializable]
    public class Boxes3D
    {
        public GameObject Root;
        public Box3d Box3DRef;
        public Transform CardsPositions;
        public Transform CardsRoot;
    }

    public Camera Cam;
    public GameObject MenuElements;
    public Boxes3D Boxes3DElements;

    public void OnGameMenuEnter()
    {
        Show(true, false);
    }

    public void OnMenuExit()
    {
        MenuElements.SetActive(false);
    }

    public void OnOpenBoxEnter()
    {
        Show(false, true);
    }

    public void OnPlayingEnter()
    {
        Cam.enabled = false;
        MenuElements.SetActive(false);
        Boxes3DElements.Root.SetActive(false);
    }

    private void Show(bool menu, bool boxes)
    {
        Cam.enabled = true;
        MenuElements.SetActive(menu);
        Boxes3DElements.Root.SetActive(boxes);
    }
}
