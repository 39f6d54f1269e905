// Stand-in for FullSerializer (third-party JSON serializer): the game only imports the namespace
// (PopupAchievement.cs) and uses nothing from it, so it is declared empty.
namespace FullSerializer { }
