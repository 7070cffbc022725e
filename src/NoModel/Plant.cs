/*
 * Declares a class holding two public frequency fields.
 */
namespace NoModel
{
    class Plant
    {
        public double Fsw;
        public double Fctrl;

    }


}
