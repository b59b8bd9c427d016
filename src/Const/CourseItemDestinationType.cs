/*
 * Integer codes for where a course item leads: a file (0) or a class (1).
 */
namespace CaldaTec.Const
{
    public  class CourseItemDestinationType
    {
        public const int File =0 ;
        public const int Class = 1;
    }
}
