// Namespace named by PopupTreasureHunt.cs ("using UI;"); nothing from it is used.
namespace UI
{
}
