using System;
using System.Linq;

namespace Assets.Script.DataType
{
    /// <summary>
    /// Value comparison of records: public properties one by one, arrays element by element.
    /// </summary>
    public static class ObjectEquals
    {
        public static bool Equal(object lhs, object rhs)
        {
            if (lhs == null || rhs == null || lhs.GetType() != rhs.GetType())
                return lhs == rhs;

            return lhs.GetType().GetProperties().All(t => Same(t.GetValue(lhs), t.GetValue(rhs)));
        }

        static bool Same(object lhs, object rhs)
        {
            if (lhs is Array a && rhs is Array b)
                return a.Length == b.Length && Enumerable.Range(0, a.Length).All(i => Same(a.GetValue(i), b.GetValue(i)));

            return Equals(lhs, rhs);
        }
    }
}
