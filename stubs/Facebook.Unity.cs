// Stand-in for the Facebook SDK: the game's code only imports the namespace.
namespace Facebook.Unity {
}
