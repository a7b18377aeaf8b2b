/*
 * Serializable description of a branch as a contiguous index range: an identifier, a start index,
 * a count and a total count. Last is derived as the inclusive final index of that range.
 */
using System;
using QUADATO.Harness.Common.Persistence;

namespace QUADATO.Harness.MathLib.Interpolation.Flat
{
    [SerializedClass("flatBinfo")]
    public class BranchInfo
    {
        #region Fields

        /// <summary>
        /// The identifier can only be set through a constructor; ID exposes it read-only.
        /// </summary>
        [Serialized("id")] protected string _id;

        [Serialized("sindex")] protected int _startIndex;

        [Serialized("cnt")] protected int _count;

        [Serialized("total")] protected int _total;

        #endregion
        #region Constructors

        public BranchInfo()
        {
        }

        public BranchInfo(string id) : this()
        {
            _id = id;
        }

        public BranchInfo(string id, int startIdx, int cnt, int totalCount) : this(id)
        {
            _startIndex = startIdx;
            _count = cnt;
            _total = totalCount;
        }

        #endregion
        #region Properties

        public String ID => _id;

        public int StartIndex
        {
            get { return _startIndex; }
            set { _startIndex = value; }
        }

        public int Count
        {
            get { return _count; }
            set { _count = value; }
        }

        public int TotalCount
        {
            get { return _total; }
            set { _total = value; }
        }

        /// <summary>
        /// Last is inclusive. For example, start 3 with count 4 gives 6, and a count of 0 gives
        /// start − 1.
        /// </summary>
        public int Last => (_startIndex + _count) - 1;

        #endregion
        #region Methods

        public override string ToString()
        {
            // The placeholders are out of order on purpose: Last is argument {3} and Count is {2},
            // so Last prints before Count.
            return string.Format("ID: {0}, First: {1}, Last: {3}, Count: {2}", _id, _startIndex, _count, Last);
        }

        /// <summary>
        /// Only the start index and the count go into the tuple; ID and TotalCount are left out.
        /// </summary>
        internal Tuple<int, int> ToTuple()
        {
            return new Tuple<int, int>(_startIndex, _count);
        }

        #endregion
    }
}
