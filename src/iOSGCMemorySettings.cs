using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using UnityEngine;

public class iOSGCMemorySettings : MonoBehaviour
{
    // This is the grain size for allocation.
    // Lowering the value results in less wastage of space, but at a computational cost. The suggested default is 16.
    // 
    // From Apple docs:
    //   This is a number that evenly divides 2^16, to improve the efficiency of GC allocations. 
    //   For programs that use a lot of memory, a smaller value may be useful.
    [SerializeField]
    private int divisor = 16;

#if UNITY_IPHONE && !UNITY_EDITOR
    [DllImport("__Internal")]
    extern static private void set_gc_config(uint divisor);
#endif

    public static void ConfigureLibGC(int divisor)
    {
#if UNITY_IPHONE && !UNITY_EDITOR
        set_gc_config((uint)divisor);
#endif
    }

    void Start ()
    {
        ConfigureLibGC(divisor);
    }
}
