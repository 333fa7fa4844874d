/*
 * Sorts an array of FileInfo in place by creation time, newest first, with a recursive quicksort.
 * QuickSort is the entry point, Partition places one pivot per call, and Swap moves the entries.
 */
using System.IO;

namespace MELMEMEX.Common
{
    /// <summary>
    /// Callers sort a whole array by passing 0 and arr.Length - 1, because high is an inclusive
    /// index; an empty array passes -1 and returns at once.
    /// </summary>
    public class FileQuickSort
    {
        public FileQuickSort()
        {

        }

        /// <summary>
        /// Takes arr[low] as the pivot and returns its final index, with newer files to its left
        /// and older ones to its right; with creation times 2, 5, 1 the pivot 2 ends at index 1 and
        /// the array reads 5, 2, 1.
        /// </summary>
        private static int Partition(FileInfo[] arr, int low, int high)
        {
            FileInfo key = arr[low];//将第一个记录设为基准值
            while (low < high)
            {
                //从high位置向前搜索，直到找到比基准值大的元素，或者low==high
                while (low < high && arr[high].CreationTime <= key.CreationTime) high--;
                //交换
                Swap(ref arr[high], ref arr[low]);
                //从low位置向后搜索，直到找到比基准值小的元素或者low==high
                while (low < high && arr[low].CreationTime >= key.CreationTime) low++;
                //交换
                Swap(ref arr[high], ref arr[low]);
            }
            //已经经过上面的交换，可以保证low左边的元素值都不小于key,low右边的元素值都不大于key
            arr[low] = key;
            return low;
        }

        private static void Swap(ref FileInfo i, ref FileInfo j)
        {
            //交换数值
            FileInfo temp = i;
            i = j;
            j = temp;

        }
        /// <summary>
        /// 对数组arr中，从下标low到下标high的执行一次快速排序
        /// </summary>
        public static void QuickSort(FileInfo[] arr, int low, int high)
        {
            //如果low>=high说明待排序的序列中没有元素或只有一个元素，无序在排序，直接返回
            if (low < high)
            {
                //获得整数,可以将arr分割为[low,middle-1]和[middle+1,high]两部分，并保证：
                //[low,middle-1]部分中的值均不小于arr[middle]
                //[middle+1,high]部分中的值均不大于arr[middle]
                int middle = Partition(arr, low, high);
                //已经取到了基准值middle,那么，[low，middle-1],[middle+1,high]还处于无序状态
                //那么，接下来对这两个乱序区域调用分割算法，生成新的middle

                //所以，我们对左半部分arr[low,middle-1]递归调用快速排序，右半部分类似
                QuickSort(arr, low, middle - 1);
                QuickSort(arr, middle + 1, high);
            }

        }
    }
}
