/*
 * Defines a contract for turning an integer data type into a name string.
 */
namespace VELNONIA.DataVisualBuilder
{
   public interface IDataTypeNameConvertor
   {
      string GetNameFromDataType(int dataType);
   }
}
