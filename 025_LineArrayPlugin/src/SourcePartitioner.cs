/*
 * Splits a list of project elements into two new lists by IsSecondary and keeps the input order,
 * so each element lands in exactly one list. For example, [A primary, B secondary, C primary]
 * gives PrimaryItems [A, C] and SecondaryItems [B]. A null list or a null element throws
 * NullReferenceException.
 */
using System.Collections.Generic;

namespace LineArrayPlugin
{
    class SourcePartitioner
    {
        private List<IProjectElement> primaryItems;
        public List<IProjectElement> PrimaryItems
        {
            get { return primaryItems; }
            private set { primaryItems = value; }
        }
        private List<IProjectElement> secondaryItems;
        public List<IProjectElement> SecondaryItems
        {
            get { return secondaryItems; }
            private set { secondaryItems = value; }
        }

        public SourcePartitioner(List<IProjectElement> elements)
        {
            PrimaryItems = new List<IProjectElement>();
            SecondaryItems = new List<IProjectElement>();
            foreach (IProjectElement pieceOfData in elements)
            {
                if (pieceOfData.IsSecondary)
                {
                    SecondaryItems.Add(pieceOfData);
                }
                else
                {
                    PrimaryItems.Add(pieceOfData);
                }
            }
        }
    }
}
