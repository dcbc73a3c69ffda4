/*
 * Declares callback, a handler signature taking a sender and a MultiPageParameter.
 */
using System.Security;

namespace VlcPlayer
{
    public delegate void callback(object sender, MultiPageParameter e);
}
