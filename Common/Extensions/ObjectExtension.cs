namespace QUADATO.Harness.Common.Extensions
{
    public static class ObjectExtension
    {
        public static string GetTypeName(this object obj)
        {
            return obj.GetType().Name;
        }
    }
}
