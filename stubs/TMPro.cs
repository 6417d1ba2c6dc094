// Stand-in for TextMesh Pro: the game's code only imports the namespace.
namespace TMPro {
}
