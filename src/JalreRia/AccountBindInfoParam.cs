/*
 * Holds one account-binding record as plain public fields, with no behaviour of its own.
 */
namespace JalreRia
{
    public class AccountBindInfoParam
    {
        public string bind_type;

        public int has_bind;

        public int bind_time;

        public string device;

        public string display_name;

        public string third_id;
    }
}
