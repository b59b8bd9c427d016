/*
 * Keeps one lazily created shared instance with two helpers. One narrows a course-category list to
 * the entries whose Parent_uuid equals a key. The other maps a product price, including negative
 * status codes, to a saleable result plus a paid flag and a display message written back through
 * ref parameters.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaTec.Model.ModelClass;

namespace CaldaTec.Logic
{
    public sealed class ListManagement
    {
        private static ListManagement _instance;

        private ListManagement()
        {
        }

        public static ListManagement GetInstance()
        {
            // The instance is built on the first call, and every later call returns that same
            // object.
            if (_instance == null)
                _instance = new ListManagement();
            return _instance;
        }

        public bool SerachCourseCategoryListByKeyValue(ref List<CourseCategory> ListName, string KeyValue)
        {
            // This assigns a new filtered list to the caller's reference instead of removing
            // items, so any other reference to the old list still sees every item. Matching uses
            // ordinal string equality, and the method always returns true.
            ListName = ListName.Where(courseCategory => courseCategory.Parent_uuid == KeyValue).ToList();
            return true;
        }
        /// <summary>
        /// The price is compared exactly, so only the listed values match. For example, 15000
        /// returns true with IsPayed false, and -2 returns true with IsPayed true. Values such as
        /// -1.5 or -4 match no case and reach the final branch, which returns false.
        /// </summary>
        public bool IsSaleable(float ProductPrice, ref bool IsPayed, ref string ResponseMessage)
        {
            //price = 0   --> free   ==> Ok
            //price > 0   --> ok     ==> Ok
            //price = -1  --> غیر فعال
            //price = -2  --> پرداخت شده
            //price = -3  --> غیر قابل خرید
            if (ProductPrice == 0)
            {
                ResponseMessage = "رایگان";
                IsPayed = true;
                return true;
            }
            else if (ProductPrice > 0)
            {
                // The price uses default float formatting, so the message begins with the number
                // itself, e.g. "15000".
                ResponseMessage = $"{ProductPrice} تومان";
                IsPayed = false;
                return true;
            }
            else if (ProductPrice == -1)
            {
                ResponseMessage = "غیر فعال";
                IsPayed = false;
                return false;
            }
            else if (ProductPrice == -2)
            {
                ResponseMessage = "پرداخت شده";
                IsPayed = true;
                return true;
            }
            else if (ProductPrice == -3)
            {
                ResponseMessage = "غیر قابل خرید";
                IsPayed = false;
                return false;
            }
            else
            {
                ResponseMessage = "سایر";
                IsPayed = false;
                return false;
            }
        }
    }

}
