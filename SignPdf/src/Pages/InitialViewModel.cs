/*
 * Empty view model with no state or behavior of its own.
 */
using MVVMC;

namespace SignPdf.Pages {


	public class InitialViewModel:MVVMCViewModel {

		public InitialViewModel() {

		}

	}


}
