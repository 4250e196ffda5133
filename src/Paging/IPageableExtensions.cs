/*
 * Adds an extension on IPageable that returns one page of a record set, or the set itself when no
 * paging is asked for.
 */
namespace LordeVan.Utilities.Paging
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class IPageableExtensions
    {
        public static IEnumerable<T> PageResultSet<T>(this IPageable pagingObject, IEnumerable<T> recordSet, int? pageNum, int? pageSize)
        {
            // A null or zero page number or page size, a null set or an empty set returns
            // recordSet exactly as passed.
            if (!pageNum.HasValue ||
                (pageNum == 0 || (!pageSize.HasValue || pageSize == 0 || recordSet == null || !recordSet.Any())))
            {
                return recordSet;
            }

            if (pageSize > recordSet.Count())
            {
                pageSize = recordSet.Count();
            }

            // Pages count from 1: page 3 of size 10 skips 20 records and takes 10, and a page past
            // the end gives an empty sequence.
            return recordSet.Skip(((pageNum - 1) * pageSize).Value).Take(pageSize.Value);
        }
    }
}
