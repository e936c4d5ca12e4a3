/*
 * A string-keyed dictionary of T that adds no members of its own.
 */
using System.Collections.Generic;

public class DataTable<T> : Dictionary<string, T>
{
}
