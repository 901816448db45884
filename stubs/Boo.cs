// Stand-in for the Boo runtime that three scripts name in a using: nothing in it is called, and a
// namespace is only seen across assemblies through a type in it.
namespace Boo.Lang.Runtime {
	internal class Placeholder {
	}
}
