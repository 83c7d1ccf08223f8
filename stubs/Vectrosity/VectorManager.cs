// Stand-in for Vectrosity's VectorManager: only the useDraw3D switch, reachable from the global namespace too (RtsGameContextCamera names it with no using).
public class VectorManager
{
	public static bool useDraw3D;
}

namespace Vectrosity
{
	// The same switch under Vectrosity's own namespace: the static field is inherited, so both names share it.
	public class VectorManager : global::VectorManager
	{
	}
}
