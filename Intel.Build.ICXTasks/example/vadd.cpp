// Example SYCL program: adds two vectors on the device, then the sums with util.lib's add().
#include <sycl/sycl.hpp>
#include <cstdio>

int add(int a, int b);

int main()
{
    sycl::queue queue;
    int *sums = sycl::malloc_shared<int>(4, queue);
    queue.parallel_for(sycl::range<1>(4), [=](sycl::id<1> i) { sums[i] = int(i) * 2; }).wait();
    std::printf("%d\n", add(sums[1], sums[3]));
    sycl::free(sums, queue);
    return 0;
}
