// Namespace named by AudioManager.cs ("using Ext;"); nothing from it is used.
namespace Ext
{
}
