using System.Collections.Generic;
using System.Linq;

namespace VELNONIA.DataVisualBuilder
{
    public static class DataTypeHelper
    {
        // 当 dataType 全部为 2 的幂时，将 dataType 转化为数组
        public static int[] GetDataTypesArray(this int dataType)
        {
            return dataType.GetDataTypes().ToArray();
        }

        // 当 dataType 全部为 2 的幂时，将 dataType 转化为数组
        public static IEnumerable<int> GetDataTypes(this int dataType)
        {
            // Walks all 32 bits from the lowest up, so 0x0A gives 2 then 8, and 0 gives nothing.
            // Bit 31 comes back as int.MinValue.
            for (int i = 1, j = 0; j < 32; i <<= 1, ++j)
                if((i & dataType) != 0)
                    yield return i;
        }
    }
}
