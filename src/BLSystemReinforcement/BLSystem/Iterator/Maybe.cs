using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BLSystemReinforcement.BLSystem.Iterator
{
    /// <summary>
    /// Node inputs that may be one item or a list: the same call runs on the item, or on each
    /// item of the list.
    /// </summary>
    public static class Maybe
    {
        public static MaybeOneListNoReturn<object> MaybeOneListNoReturn(object argument)
        {
            return new MaybeOneListNoReturn<object>(Items(argument));
        }

        public static MaybeTwoList<T0, T1, TR> MaybeTwoList<T0, T1, TR>(T0 argument0, T1 argument1)
        {
            return new MaybeTwoList<T0, T1, TR>(Items(argument0).Cast<T0>().ToList(), argument0 is IList, Items(argument1).Cast<T1>().ToList(), argument1 is IList);
        }

        internal static IList<object> Items(object argument)
        {
            return argument is IList list ? list.Cast<object>().ToList() : new List<object> { argument };
        }
    }

    /// <summary>
    /// One argument, one item or a list, and an action run on each item; nothing is returned.
    /// </summary>
    public class MaybeOneListNoReturn<T>
    {
        private readonly IList<T> items;
        private Action<T> action;

        internal MaybeOneListNoReturn(IList<T> items)
        {
            this.items = items;
        }

        /// <summary>
        /// Converts every item at once, so a bad item fails before any action runs.
        /// </summary>
        public MaybeOneListNoReturn<TNew> ApplyActionsOnArgument<TNew>(Func<T, TNew> convert)
        {
            return new MaybeOneListNoReturn<TNew>(items.Select(convert).ToList());
        }

        public MaybeOneListNoReturn<T> DefineAction(Action<T> action)
        {
            this.action = action;
            return this;
        }

        public void Iterate()
        {
            foreach (T item in items) action(item);
        }
    }

    /// <summary>
    /// Two arguments, each one item or a list, paired item by item: two lists by position, one
    /// item with every item of a list. The result is one value, or a list when either argument
    /// was a list.
    /// </summary>
    public class MaybeTwoList<T0, T1, TR>
    {
        private readonly IList<T0> items0;
        private readonly bool isList0;
        private readonly IList<T1> items1;
        private readonly bool isList1;
        private Func<T0, T1, TR> call;

        internal MaybeTwoList(IList<T0> items0, bool isList0, IList<T1> items1, bool isList1)
        {
            this.items0 = items0;
            this.isList0 = isList0;
            this.items1 = items1;
            this.isList1 = isList1;
        }

        public MaybeTwoList<TNew, T1, TR> AlterArgument0<TNew>(Func<T0, TNew> convert)
        {
            return new MaybeTwoList<TNew, T1, TR>(items0.Select(convert).ToList(), isList0, items1, isList1);
        }

        public MaybeTwoList<T0, TNew, TR> AlterArgument1<TNew>(Func<T1, TNew> convert)
        {
            return new MaybeTwoList<T0, TNew, TR>(items0, isList0, items1.Select(convert).ToList(), isList1);
        }

        public MaybeTwoList<T0, T1, TR> CallOnItem(Func<T0, T1, TR> call)
        {
            this.call = call;
            return this;
        }

        public object Iterate()
        {
            if (!isList0 && !isList1) return call(items0[0], items1[0]);
            if (isList0 && isList1 && items0.Count != items1.Count)
                throw new ArgumentException("The two lists differ in length (" + items0.Count + " and " + items1.Count + ").");
            int count = Math.Max(isList0 ? items0.Count : 1, isList1 ? items1.Count : 1);
            var results = new List<TR>();
            for (int i = 0; i < count; i++)
                results.Add(call(items0[isList0 ? i : 0], items1[isList1 ? i : 0]));
            return results;
        }
    }
}
