/*
 * Declares five public methods, each with an empty body, so calling any of them has no effect.
 */
using SA.Common.Pattern;
using UnityEngine;



namespace InAppManager
{
	public class Offerwall
	{
		public void TNK()
        {
        }

        public void AdPopCorn()
        {
        }

        public void TabJoy()
        {
        }

        public void NAS()
        {
        }

        public void Video()
        {
        }
	}
}
