namespace Jalriren.Scripts.Scenes.ExpeditionMenu.Battle
{
    // ComposeSceneController と ComposeResultSceneController が import する名前空間 (型は持たない)。
}
