/*
 * Models an ordered chain of city entries in which real cities and placeholder entries share one
 * abstract interface. A real entry forwards name, unlock, availability, completion and bundle
 * queries to its City. A placeholder holds only an id, a localization text and the city before it:
 * it unlocks once that city is completed, but it is never available or completed. CityInfoChain
 * keeps entries in insertion order for index access and neighbour lookup, and it maps only real
 * entries by their City.
 */
using System;
using System.Collections.Generic;

namespace Match.ScreensAndDialogs.News
{
    abstract class CityInfo
    {
        /// <summary>
        /// Getter throws an exception if associated city does not exists
        /// </summary>
        public abstract City City { get; }

        public string Id { get; private set; }        

        protected CityInfo(string id)
        {
            Id = id;
        }

        public abstract string GetLocalizedName(bool expandBrackets = false);

        public abstract bool IsUnlocked();

        public abstract bool IsAvailable();

        public abstract bool IsCompleted();

        public abstract DLCBundle GetBundle();

        public bool IsBundleInstalled()
        {
            var bundle = GetBundle();
            // A missing bundle counts as installed, so placeholders and any city without a bundle
            // return true.
            return bundle == null || bundle.Installed;
        }
    }

    class ActualCityInfo : CityInfo
    {
        private City city;

        public override City City { get { return city; } }

        public ActualCityInfo(City city)
            : base(city.Id())
        {
            this.city = city;
        }

        public override string GetLocalizedName(bool expandBrackets = false)
        {
            return city.GetLocalizationName(expandBrackets);
        }

        public override bool IsUnlocked()
        {
            return CityTools.IsUnlocked(city);
        }

        public override bool IsAvailable()
        {
            return city.IsAvailable();
        }

        public override bool IsCompleted()
        {
            return CityTools.IsCompleted(city);
        }

        public override DLCBundle GetBundle()
        {
            return city.GetBundle();
        }
    }

    class DummyCityInfo : CityInfo
    {
        string localizedName;
        City previousCity;

        /// <summary>
        /// Always throws an exception
        /// </summary>
        public override City City
        {
            get { throw new InvalidOperationException(); }
        }

        public DummyCityInfo(string id, string localizedName, City previousCity)
            : base(id)
        {
            this.localizedName = localizedName;
            this.previousCity = previousCity;
        }

        public override string GetLocalizedName(bool expandBrackets = false)
        {
            // The flag picks which localization helper handles the bracketed parts of the stored
            // text.
            if (!expandBrackets)
                return Toolbox.LocalizeAndStripBracketsWithText(localizedName);
            return Toolbox.LocalizeAndApplyBracketsWithText(localizedName);
        }

        public override bool IsUnlocked()
        {
            // A placeholder unlocks when its preceding city is completed, even though it can never
            // be completed itself.
            return CityTools.IsCompleted(previousCity);
        }

        public override bool IsCompleted()
        {
            return false;
        }

        public override bool IsAvailable()
        {
            return false;
        }

        public override DLCBundle GetBundle()
        {
            return null;
        }
    }

    class CityInfoChain : IEnumerable<CityInfo>
    {
        List<CityInfo> items = new List<CityInfo>();
        Dictionary<City, CityInfo> itemMap = new Dictionary<City, CityInfo>();

        public int Count { get { return items.Count; } }

        public CityInfo this[int index] { get { return items[index]; } }

        /// <summary>
        /// Throws KeyNotFoundException for a city never added, which includes every placeholder.
        /// </summary>
        public CityInfo this[City city] { get { return itemMap[city]; } }

        public void Add(CityInfo item)
        {
            // Only real entries are mapped, because reading City on a placeholder throws. A second
            // entry for the same City makes Dictionary.Add throw before the list is touched.
            if (item is ActualCityInfo)
            {
                itemMap.Add(item.City, item);
            }            

            items.Add(item);
        }

        public CityInfo Prev(CityInfo item)
        {
            // CityInfo does not override Equals, so IndexOf matches by reference. An absent item
            // gives -1, and the first item gives 0; both return null.
            var i = items.IndexOf(item);
            if ((i > 0) && (i < Count))
                return this[i - 1];
            return null;
        }

        public CityInfo Next(CityInfo item)
        {
            var i = items.IndexOf(item);
            // For a chain of 3, the item at index 2 fails i < 2 and gets null, and an absent item
            // fails i >= 0.
            if ((i >= 0) && (i < Count - 1))
                return this[i + 1];
            return null;
        }

        /// <summary>
        /// Returning the struct enumerator lets foreach run without boxing. Both interface versions
        /// below forward to it.
        /// </summary>
        public List<CityInfo>.Enumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator<CityInfo> IEnumerable<CityInfo>.GetEnumerator()
        {
            return GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }        
    }
}
